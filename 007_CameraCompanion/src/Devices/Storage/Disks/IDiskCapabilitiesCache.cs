/*
 * Returns, per serial number, a read-only dictionary mapping Disk to DiskCapabilities,
 * asynchronously and without cancellation.
 */
using Telvonex.Vapix.Disks;
using Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.Disks
{
    public interface IDiskCapabilitiesCache
    {
        Task<IReadOnlyDictionary<Disk, DiskCapabilities>> GetDiskCapabilitiesAsync(SerialNumber serialNumber);
    }
}
