/*
 * Requests a cache refresh for one device, named either by serial number or by Camera.
 * includeManualCaches defaults to false in both overloads.
 */
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using Common;

namespace CameraCompanion.Configuration.Caching
{
    /// <summary>
    /// Implemented by CacheRefreshService.
    /// </summary>
    internal interface ICacheRefreshService
    {
        Task RefreshCachesAsync(SerialNumber serialNumber, bool includeManualCaches = false);

        Task RefreshCachesAsync(Camera camera, bool includeManualCaches = false);
    }
}
