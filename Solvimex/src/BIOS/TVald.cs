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

        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        private static extern IntPtr CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

        [DllImport("kernel32")]
        private static extern int DeviceIoControl(IntPtr dev, uint ioControlCode, [In] uint[] inBuffer, uint inBufferSize, [Out] uint[] outBuffer, uint outBufferSize, out uint bytesReturned, IntPtr overlapped);

        /// <summary>
        /// BIOS ドライバのデバイス名と、レジスタ (AX, BX, CX, DX) を渡す IOCTL
        /// (CTL_CODE(FILE_DEVICE_UNKNOWN, 0x800, METHOD_BUFFERED, FILE_ANY_ACCESS))。
        /// </summary>
        private const string DeviceName = "\\\\.\\TVALD";
        private const uint IoctlCallBIOS = 0x00222000u;

        /// <summary>
        /// Opens the BIOS driver's device; without the driver the handle stays -1.
        /// </summary>
        public TVald()
        {
            // GENERIC_READ | GENERIC_WRITE, FILE_SHARE_READ | FILE_SHARE_WRITE, OPEN_EXISTING
            this.Handle = TVald.CreateFile(TVald.DeviceName, 0xC0000000u, 3u, IntPtr.Zero, 3u, 0u, IntPtr.Zero);
        }

        /// <summary>
        /// Sends the registers to the driver and returns them as the driver left them. False when
        /// the device is not open or the call fails; the caller judges AX with CheckAXStatus.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool CallBIOS(ref uint ax, ref uint bx, ref uint cx, ref uint dx)
        {
            if (this.Handle == new IntPtr(-1))
            {
                return false;
            }
            uint[] registers = { ax, bx, cx, dx };
            uint returned;
            if (TVald.DeviceIoControl(this.Handle, TVald.IoctlCallBIOS, registers, 16u, registers, 16u, out returned, IntPtr.Zero) == 0)
            {
                return false;
            }
            ax = registers[0];
            bx = registers[1];
            cx = registers[2];
            dx = registers[3];
            return true;
        }

        /// <summary>
        /// Passes only when bits 8-15 are zero. For example, 0x0086 passes and 0x8600 fails; the
        /// other bits are ignored.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool CheckAXStatus(uint ax)
        {
            return (ax & 65280u) == 0u;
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
            if (disposing)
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
