using System;
using System.Runtime.InteropServices;

namespace CameraCompanion.ApplicationStartup.Private
{
    /// <summary>
    /// Windows API imports used to bring the already running copy of the program to the front.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool ShowWindow(IntPtr hWnd, ShowWindowEnum flags);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// How ShowWindow shows the window.
        /// </summary>
        internal enum ShowWindowEnum
        {
            Restore = 9
        }
    }
}
