/*
 * Checks whether a device supports LED storage status from its action template ids. It also adds
 * or updates that status for a disk and reports success as a bool.
 */
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;

namespace CameraCompanion.Recordings.LedStatus
{
    interface ILedStorageStatusService
    {
        bool IsLedStatusSupported(Device device, IImmutableList<string> actionTemplateIds);
        Task<bool> AddOrUpdateStatusAsync(Device device, string diskId, CancellationToken ct);
    }
}
