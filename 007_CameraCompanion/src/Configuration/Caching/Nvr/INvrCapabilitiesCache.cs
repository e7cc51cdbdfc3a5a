/*
 * Tries to get a device's capabilities info from a cache, keyed by serial number.
 */
using System.Threading.Tasks;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using Common;

namespace CameraCompanion.Configuration.Caching.Nvr
{
    internal interface INvrCapabilitiesCache
    {
        Task<NvrCapabilitiesInfo> TryGetAsync(SerialNumber serialNumber);
    }
}
