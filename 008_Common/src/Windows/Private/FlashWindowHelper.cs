using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Common.Windows.Private
{
    /// <summary>
    /// Flashes the application's main window through FlashWindowEx.
    /// </summary>
    internal class FlashWindowHelper : IFlashWindowHelper
    {
        private readonly Application app;
        /// <summary>
        /// Cached after the first successful lookup. It stays Zero while there is no main window or
        /// its handle is not yet created.
        /// </summary>
        private IntPtr mainWindowHandle;

        public FlashWindowHelper(Application currentApplication)
        {
            this.app = currentApplication;
        }

        /// <summary>
        /// Flashes both the window caption and taskbar button until the window comes to the foreground.
        /// </summary>
        public void StartFlashing()
        {
            // If no main window exists, the handle stays Zero and the native call does nothing
            // useful.
            InitializeHandle();
            // With FlashContinuously the count has little effect, because flashing lasts until the
            // window comes to the foreground.
            Flash(mainWindowHandle, 5);
        }

        /// <summary>
        /// Stop flashing. The system restores the window to its original state.
        /// <see cref="StartFlashing()"/>
        /// </summary>
        public void StopFlashing()
        {
            InitializeHandle();
            // With FlashStop the count and interval are ignored, and FlashStop cancels any
            // flashing in progress.
            var destopFlash = CreateFlashInfoStruct(mainWindowHandle, FlashFlags.FlashStop, uint.MaxValue, 0);
            NativeMethods.FlashWindowEx(ref destopFlash);
        }

        /// <summary>
        /// Flash the specified window until it comes to the foreground.
        /// </summary>
        /// <param name="windowHandle">A handle to the Window to be flashed. The window can be either opened or minimized.</param>
        /// <param name="count">The number of times to flash.</param>
        private static void Flash(IntPtr windowHandle, uint count)
        {
            var flashwindowinfo = CreateFlashInfoStruct(windowHandle, FlashFlags.FlashAll | FlashFlags.FlashContinuously, count, 0);
            NativeMethods.FlashWindowEx(ref flashwindowinfo);
        }

        /// <summary>
        /// Generates a WindowHandle for use with FlashWindowEx()
        /// </summary>
        private void InitializeHandle()
        {
            // Looks up the handle only once. A handle found before the window is shown stays Zero
            // and is fetched again next time.
            if (mainWindowHandle == IntPtr.Zero)
            {
                var currentApplicationWindow = app.MainWindow;

                if (currentApplicationWindow == null)
                    return;

                mainWindowHandle = new WindowInteropHelper(currentApplicationWindow).Handle;
            }
        }

        /// <summary>
        /// Creates a FLASHWINDOWINFO struct to use with FlashWindowEx()
        /// </summary>
        private static NativeMethods.FlashInfo CreateFlashInfoStruct(IntPtr handle, uint flags, uint count, uint interval)
        {
            var flashInfo = new NativeMethods.FlashInfo();
            // Windows requires cbSize to match the marshalled struct size, which differs between
            // 32-bit and 64-bit processes because of the handle field.
            flashInfo.Size = Convert.ToUInt32(Marshal.SizeOf(flashInfo));
            flashInfo.WindowHandle = handle;
            flashInfo.Flags = flags;
            flashInfo.FlashCount = count;
            flashInfo.FlashInterval = interval;
            return flashInfo;
        }
    }
}
