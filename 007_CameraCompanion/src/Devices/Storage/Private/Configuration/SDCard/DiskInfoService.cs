/*
 * Answers disk questions for one device, identified by serial number, by reading two caches.
 * Capabilities come straight from the capabilities cache. Encryptable disks are the cached disk
 * list filtered by IsEncryptable. The service keeps no state besides the two caches it is given.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Vapix.Disks;
using CameraCompanion.Devices.Storage.Disks;
using CameraCompanion.Devices.Storage.Private.Configuration.SDCard.Encryption;
using Common;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard;

internal class DiskInfoService : IDiskInfoService
{
    private readonly IDiskCache diskCache;
    private readonly IDiskCapabilitiesCache diskCapabilitiesCache;

    public DiskInfoService(IDiskCache diskCache, IDiskCapabilitiesCache diskCapabilitiesCache)
    {
        this.diskCache = diskCache;
        this.diskCapabilitiesCache = diskCapabilitiesCache;
    }

    public async Task<IReadOnlyDictionary<Disk, DiskCapabilities>> GetDiskCapabilitiesAsync(SerialNumber serialNumber)
    {
        return await diskCapabilitiesCache.GetDiskCapabilitiesAsync(serialNumber);
    }

    public async Task<IReadOnlyCollection<Disk>> GetEncryptableDisksAsync(SerialNumber serialNumber)
    {
        var diskInfoResult = await diskCache.GetDiskInfoAsync(serialNumber);
        // ToList runs the filter once into a new list, and an empty disk list gives an empty
        // result.
        return diskInfoResult.Disks.Where(disk => disk.IsEncryptable()).ToList();
    }
}
