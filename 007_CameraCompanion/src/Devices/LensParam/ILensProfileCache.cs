/*
 * Manually refreshed cache plugin that returns, asynchronously, the lens profile for a device
 * serial number.
 */
using System.Threading.Tasks;
using CameraCompanion.Configuration.Caching.Manual;
using Common;

namespace CameraCompanion.Devices.LensParam
{
    internal interface ILensProfileCache : IManuallyRefreshedCachePlugin
    {
        Task<ILensProfile> GetLensProfileAsync(SerialNumber serial);
    }
}
