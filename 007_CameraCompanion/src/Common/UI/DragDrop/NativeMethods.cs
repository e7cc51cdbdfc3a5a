namespace CameraCompanion.Common.UI.DragDrop
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// P/Invoke declarations for the cursor position and the screen's dots per inch that drag and
    /// drop reads.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetCursorPos(ref Win32Point point);

        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr windowHandle);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr windowHandle, IntPtr deviceContext);

        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr deviceContext, int index);

        /// <summary>
        /// A point in physical screen pixels.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Win32Point
        {
            public int X;
            public int Y;
        }
    }
}
