/*
 * Contract for backing up event logs to the given path, cancellably.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.ApplicationWindow.SystemReport.Private
{
    internal interface IEventLogs
    {
        Task BackupEventLogsAsync(string backupPath, CancellationToken ct);
    }
}
