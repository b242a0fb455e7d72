#region Using directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace Solvimex.BIOS
{
    /// <summary>
    /// Owns a device handle. An IntPtr of -1 marks the handle as closed or never opened, and it is
    /// never passed to CloseHandle.
    /// </summary>
    internal class TVald : IDisposable
    {
        [DllImport("kernel32", ExactSpelling = true)]
        private static extern uint CloseHandle([In] IntPtr dev);

        /// <summary>
        /// Passes only when bits 8-15 are zero. For example, 0x0086 passes and 0x8600 fails; the
        /// other bits are ignored.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool CheckAXStatus(uint ax)
        {
            bool result;
            if ((ax & 65280u) == 0u)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Resetting the handle to -1 after closing means a later dispose skips CloseHandle instead
        /// of closing the same value twice.
        /// </summary>
        private void InnerDispose()
        {
            this.CloseDevice();
            this.Handle = new IntPtr(-1);
        }

        private void CloseDevice()
        {
            if (this.Handle != new IntPtr(-1))
            {
                checked
                {
                    TVald.CloseHandle(this.Handle);
                }
            }
        }

        /// <summary>
        /// When disposing, the handle is also reset to -1. On the other path it is only closed.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] [In] bool disposing)
        {
            bool flag = disposing;
            if (flag)
            {
                this.InnerDispose();
                return;
            }
            this.CloseDevice();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private IntPtr Handle;
    }
}
