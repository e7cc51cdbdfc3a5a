/*
 * Gets the storage devices listed for a device from a cache, asynchronously and keyed by serial
 * number.
 */
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using CameraCompanion.Configuration.Caching.Nvr;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
using CameraCompanion.Devices;
using Common;

namespace CameraCompanion.Configuration.Caching.CacheService
{
    internal interface INvrDevicesCacheService
    {
        /// <summary>
        /// The result is an immutable list, so callers can keep it without it changing under them.
        /// </summary>
        Task<IImmutableList<Device>> GetStorageDevicesForDeviceAsync(SerialNumber serialNumber);
    }
}
