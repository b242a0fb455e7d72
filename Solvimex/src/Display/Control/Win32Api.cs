/*
 * Declares the kernel32 functions that load native libraries and resolve their exports, whose
 * pointers the device classes pass to DisplayDevice.ToDelegate, and classifies the running Windows
 * version from GetVersionEx.
 */
using System;
using System.Runtime.InteropServices;

namespace Solvimex.Display.Control
{
    /// <summary>
    /// kernel32 の宣言（ライブラリのロードと OS のバージョン）。
    /// </summary>
    internal static class Win32Api
    {
        [DllImport("kernel32", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32", CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

        [DllImport("kernel32")]
        public static extern int FreeLibrary(IntPtr hModule);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct OSVERSIONINFO
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
        }

        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        private static extern int GetVersionEx(ref OSVERSIONINFO osvi);

        /// <summary>
        /// 動作中の OS: 5.x は XP、6.0 は Vista、6.1 以降は Win7 とする。
        /// </summary>
        public static OSType GetOSType()
        {
            OSVERSIONINFO osvi = new OSVERSIONINFO();
            // GetVersionEx needs the size field set to the marshaled size of OSVERSIONINFO before
            // the call; a zero return or a major version below 5 gives Unknown.
            osvi.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFO));
            if (GetVersionEx(ref osvi) == 0 || osvi.dwMajorVersion < 5)
            {
                return OSType.Unknown;
            }
            if (osvi.dwMajorVersion == 5)
            {
                return OSType.XP;
            }
            if (osvi.dwMajorVersion == 6 && osvi.dwMinorVersion == 0)
            {
                return OSType.Vista;
            }
            // Every other version falls through to Win7, e.g. 6.2 or a major version of 10.
            return OSType.Win7;
        }
    }
}
