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

        /// <summary>
        /// Reads the size of the window's client area. False, with size untouched, when the window
        /// does not exist.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool GetClientSurfaceSize(IntPtr hwnd, ref System.Windows.Size size)
        {
            int* rect = stackalloc int[4];
            if (NativeModule.GetClientRect((HWND__*)hwnd.ToPointer(), rect) == 0)
            {
                return false;
            }

            size = new System.Windows.Size(rect[2] - rect[0], rect[3] - rect[1]);
            return true;
        }
    }
}
