using System;
using System.Runtime.InteropServices;

namespace MediaEngine_Intermediate_Utility
{
    public class Win32Utility
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool IsWindowVisible(IntPtr hwnd)
        {
            // The native result is an int, and any nonzero value means visible.
            return NativeModule.IsWindowVisible((HWND__*)hwnd.ToPointer()) != 0;
        }
    }
}
