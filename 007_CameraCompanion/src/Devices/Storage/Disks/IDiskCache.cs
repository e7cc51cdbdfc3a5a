/*
 * Disk cache that returns disk capabilities info by serial number and refreshes for a set of
 * cameras. Only the refresh takes a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Devices.Storage.Disks
{
    internal interface IDiskCache
    {
        Task<DiskCapabilitiesInfo> GetDiskInfoAsync(SerialNumber serialNumber);

        Task RefreshAsync(IEnumerable<Cameras.Camera> cameras, CancellationToken ct);
    }
}
