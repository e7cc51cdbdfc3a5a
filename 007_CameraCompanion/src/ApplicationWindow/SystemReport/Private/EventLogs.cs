/*
 * Backs up the Application and System event logs into files in a given folder on a background
 * thread. BackupEventLogsAsync runs BackupEventLogs, which creates the folder if needed and then
 * saves each log in turn through NativeMethods. The caught failures are only logged: they are not
 * rethrown, and no error file is written.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;

namespace CameraCompanion.ApplicationWindow.SystemReport.Private
{
    internal class EventLogs : IEventLogs
    {
        /// <summary>
        /// Output files go directly inside backupPath, for example backupPath\AppEvent.Evt for the
        /// Application log.
        /// </summary>
        private const string AppEventFileName = "AppEvent.Evt";
        private const string AppEventKeyName = "Application";
        private const string SysEventFileName = "SysEvent.Evt";
        private const string SystemEventKeyName = "System";

        /// <summary>
        /// Cancellation passes through to the caller, since OperationCanceledException is none of
        /// the caught types.
        /// </summary>
        public async Task BackupEventLogsAsync(string backupPath, CancellationToken ct)
        {
            try
            {
                await Task.Run(() => { BackupEventLogs(backupPath, ct); }, ct);
                Log.Info("Creating event log done.");
            }
            catch (InvalidOperationException ex)
            {
                Log.Error("Backing up event logs failed: {0}", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Error("Backing up event logs failed: {0}", ex);
            }
            catch (IOException ex)
            {
                Log.Error("Backing up event logs failed: {0}", ex);
            }
        }

        private static void BackupEventLogs(string backupPath, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(backupPath, nameof(backupPath));
            ct.ThrowIfCancellationRequested();
            Log.Info("Backing up event logs: {0}", backupPath);
            if ((backupPath != null) && !Directory.Exists(backupPath))
            {
                Directory.CreateDirectory(backupPath);
            }

            // Application is backed up before System; if the first throws, the second is not
            // attempted.
            BackupEventLog(AppEventKeyName, AppEventFileName, backupPath, ct);
            BackupEventLog(SystemEventKeyName, SysEventFileName, backupPath, ct);
        }

        private static void BackupEventLog(string eventLogKeyName, string outputFileName, string backupPath, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            var intPtr = NativeMethods.OpenEventLog(null, eventLogKeyName);
            // A zero handle means the log could not be opened, which becomes an IOException that
            // BackupEventLogsAsync logs.
            if (intPtr != IntPtr.Zero)
            {
                NativeMethods.BackupEventLog(intPtr, Path.Combine(backupPath, outputFileName));
                NativeMethods.CloseEventLog(intPtr);
                return;
            }

            throw new IOException("Unable to open event Log.");
        }
    }
}
