/*
 * Declares the shell32 function that sets the process's explicit AppUserModelID, marshalling the
 * id as a UTF-16 LPWStr.
 */
namespace CameraCompanion.Wrappers.Squirrel.Private
{
    using System.Runtime.InteropServices;

    internal static class NativeMethods
    {
        [DllImport("shell32.dll", SetLastError = true)]
        internal static extern void SetCurrentProcessExplicitAppUserModelID([MarshalAs(UnmanagedType.LPWStr)] string appId);
    }
}
