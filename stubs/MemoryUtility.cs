// Stand-in for DICOMLibWrapper.MemoryUtility, a wrapper assembly outside this project that no
// package registry serves: the unmanaged memory DisplayDeviceCCD hands to the display
// configuration API. Compiled into Solvimex; the framework's Marshal does the work.
using System;
using System.Runtime.InteropServices;

namespace DICOMLibWrapper
{
    internal static class MemoryUtility
    {
        public static IntPtr malloc(int size)
        {
            return Marshal.AllocHGlobal(size);
        }

        public static void malloc_free(IntPtr memory)
        {
            Marshal.FreeHGlobal(memory);
        }
    }
}
