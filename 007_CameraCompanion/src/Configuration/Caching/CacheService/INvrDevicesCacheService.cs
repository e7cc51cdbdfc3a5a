using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using CameraCompanion.Configuration.Caching.Nvr;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
using Common;
using CameraCompanion.Configuration.Caching.CacheService.Private;

namespace CameraCompanion.Configuration.Caching.CacheService
{
    /// <summary>
    /// Implemented by NvrDevicesCacheService.
    /// </summary>
    internal interface INvrDevicesCacheService
    {
        Task<IImmutableList<Device>> GetStorageDevicesForDeviceAsync(SerialNumber serialNumber);
    }
}
