/*
 * Win32 event-log functions from advapi32, used to copy an event log to a backup file: open a
 * handle, back it up, then close that handle. SetLastError lets a caller read the failure code
 * after a call fails.
 */
namespace CameraCompanion.ApplicationWindow.SystemReport.Private
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// P/Invoke declarations of the Windows event log that EventLogs backs up.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr OpenEventLog(string uncServerName, string sourceName);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool BackupEventLog(IntPtr eventLog, string backupFileName);

        /// <summary>
        /// Every handle returned by OpenEventLog needs exactly one call here, even when the backup
        /// fails.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CloseEventLog(IntPtr eventLog);
    }
}
