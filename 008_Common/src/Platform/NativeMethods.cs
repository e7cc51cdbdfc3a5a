using System.Runtime.InteropServices;

namespace Common.Platform
{
    /// <summary>
    /// P/Invoke declarations for the system's power and screen saver state.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// Tells the system that the calling thread needs the system or the display; returns the
        /// previous state, or 0 on failure.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern ExecutionState SetThreadExecutionState(ExecutionState flags);

        /// <summary>
        /// Reads or sets a system-wide parameter, here the screen saver's active flag.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SystemParametersInfo(ScreenSaverParameters action, int param, [MarshalAs(UnmanagedType.Bool)] ref bool value, uint winIni);
    }
}
