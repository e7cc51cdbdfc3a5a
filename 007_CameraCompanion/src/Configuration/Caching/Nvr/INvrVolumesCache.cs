/*
 * Gets a device's storage volume info from a cache, asynchronously and as a sequence keyed by
 * serial number.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using Common;

namespace CameraCompanion.Configuration.Caching.Nvr
{
    internal interface INvrVolumesCache
    {
        Task<IEnumerable<NvrStorageVolumeInfo>> GetAsync(SerialNumber serial);
    }
}
