using System.Runtime.InteropServices;

namespace Common.Windows.Private
{
    /// <summary>
    /// P/Invoke declarations for user32 window flashing.
    /// </summary>
    internal class NativeMethods
    {
        /// <summary>
        /// Some routines in Windows operating systems report events to the user by flashing a window caption or the
        /// taskbar button. This function controls the flashing of a window.
        /// <para>
        /// http://msdn.microsoft.com/en-us/library/ms679347.aspx
        /// </para>
        /// </summary>
        /// <param name="flashInfo">A structure that contains the flash status for a window and the number of times the system should flash the window.</param>
        [DllImport("user32.dll", EntryPoint = "FlashWindowEx")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool FlashWindowEx(ref FlashInfo flashInfo);

        /// <summary>
        /// Contains the flash status for a window and the number of times the system should flash the window.
        /// <para>
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/ms679348(v=vs.85).aspx
        /// </para>
        /// </summary>
        public struct FlashInfo
        {
            /// <summary>
            /// The size of the structure, in bytes.
            /// </summary>
            public uint Size;

            /// <summary>
            /// A handle to the window to be flashed.
            /// The window can be either opened or minimized.
            /// </summary>
            public global::System.IntPtr WindowHandle;

            /// <summary>
            /// The flash status.
            /// </summary>
            public uint Flags;

            /// <summary>
            /// The number of times to flash the window.
            /// </summary>
            public uint FlashCount;

            /// <summary>
            /// The rate at which the window is to be flashed, in milliseconds.
            /// If Interval is zero, the function uses the default cursor blink rate.
            /// </summary>
            public uint FlashInterval;
        }
    }
}
