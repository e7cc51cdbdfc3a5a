/*
 * Tries to get a device's basic information from a cache, asynchronously and keyed by serial
 * number.
 */
using System.Threading.Tasks;
using CameraCompanion.Wrappers.Vapix.BasicDeviceInformation;
using Common;

namespace CameraCompanion.Configuration.Caching.Nvr
{
    internal interface INvrBasicDeviceInfoCache
    {
        Task<IBasicDeviceInformation> TryGetAsync(SerialNumber serialNumber);
    }
}
