/*
 * Per-device disk queries keyed by serial number: the disks that can be encrypted, and each disk's
 * capabilities in a read-only dictionary.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.Vapix.Disks;
using Common;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    internal interface IDiskInfoService
    {
        Task<IReadOnlyCollection<Disk>> GetEncryptableDisksAsync(SerialNumber serialNumber);
        Task<IReadOnlyDictionary<Disk, DiskCapabilities>> GetDiskCapabilitiesAsync(SerialNumber serialNumber);
    }
}
