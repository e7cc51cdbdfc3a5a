/*
 * Declares user32 entry points for positioning windows and for reading and writing window long
 * values, plus the flag and index constants those calls take. The wrapper methods choose the
 * 64-bit or the 32-bit entry point by IntPtr.Size, and SetParent writes the GWLP_HWNDPARENT slot
 * through SetWindowLongPtr.
 */
using System;
using System.Runtime.InteropServices;

namespace Telvonex.MediaEngine.UI.Private
{
    internal static class NativeMethods
    {
        /// <summary>
        /// SetWindowPos flags that can be combined with bitwise OR; for example, SWP_NOSIZE |
        /// SWP_NOZORDER moves a window without resizing or reordering it.
        /// </summary>
        public const uint SWP_NOSIZE = 0x0001;
        public const uint SWP_NOACTIVATE = 0x0010;
        public const uint SWP_NOOWNERZORDER = 0x0200;
        public const uint SWP_NOZORDER = 0x0004;

        /// <summary>
        /// The window-long index that SetParent writes; for a top-level window this slot holds its
        /// owner window.
        /// </summary>
        private const int GWLP_HWNDPARENT = -8;

        /// <summary>
        /// The values of the enums below as the window style code reads and writes them.
        /// </summary>
        public const int GWL_EXSTYLE = (int)GetWindowLongFields.GWL_EXSTYLE;
        /// <summary>
        /// The enum is backed by long, so each value is cast to int to match the nIndex and
        /// dwNewLong parameter types of the window-long calls.
        /// </summary>
        public const int WS_EX_TOOLWINDOW = (int)WindowExStyles.WS_EX_TOOLWINDOW;
        public const int WS_EX_APPWINDOW = (int)WindowExStyles.WS_EX_APPWINDOW;
        public const int WS_EX_NOACTIVATE = (int)WindowExStyles.WS_EX_NOACTIVATE;

        [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
        public static extern IntPtr SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint wFlags);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong32(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern IntPtr GetWindowLongPtr32(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr")]
        private static extern IntPtr GetWindowLongPtr64(IntPtr hWnd, int nIndex);

        public static void SetParent(IntPtr windowHandle, IntPtr parentHandle)
        {
            SetWindowLongPtr(windowHandle, GWLP_HWNDPARENT, parentHandle);
        }

        /// <summary>
        /// 32-bit user32 exports only GetWindowLong, so the Ptr entry point is called only when
        /// pointers are 8 bytes.
        /// </summary>
        public static IntPtr GetWindowLongPtr(IntPtr hWnd, int nIndex)
        {
            if (IntPtr.Size == 8)
            {
                return GetWindowLongPtr64(hWnd, nIndex);
            }

            return GetWindowLongPtr32(hWnd, nIndex);
        }

        public static IntPtr SetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
        {
            if (IntPtr.Size == 8)
            {
                return SetWindowLongPtr64(hWnd, nIndex, dwNewLong);
            }

            // Used only on 32-bit processes, where the IntPtr value fits in an int for ToInt32.
            return new IntPtr(SetWindowLong32(hWnd, nIndex, dwNewLong.ToInt32()));
        }

        public enum GetWindowLongFields
        {
            GWL_EXSTYLE = -20,
            GWL_STYLE = -16
        }

        [Flags]
        public enum WindowExStyles : long
        {
            WS_EX_TOOLWINDOW = 0x00000080,
            WS_EX_APPWINDOW = 0x00040000,
            WS_EX_NOACTIVATE = 0x08000000
        }
    }
}
