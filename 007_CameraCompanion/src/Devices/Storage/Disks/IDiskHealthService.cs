/*
 * Reads disk health for a device: a single status for the recorder disk and an immutable list for
 * SD cards, both cancellable.
 */
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.Disks
{
    internal interface IDiskHealthService
    {
        Task<DiskHealthStatus> GetNvrDiskHealthAsync(Device device, CancellationToken ct);

        Task<IImmutableList<DiskHealthStatus>> GetSdCardHealthAsync(Device device, CancellationToken ct);
    }
}
