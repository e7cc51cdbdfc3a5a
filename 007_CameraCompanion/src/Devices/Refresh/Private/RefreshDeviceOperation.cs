/*
 * Does the same refresh as the camera variant but keyed by device: running it passes only the
 * device's serial number, with the flag set to true, to the cache refresh service and returns its
 * task unchanged.
 */
namespace CameraCompanion.Devices.Refresh.Private
{
    using System.Threading;
    using System.Threading.Tasks;

    using CameraCompanion.Configuration.Caching;
    using CameraCompanion.Configuration.Operations;

    internal class RefreshDeviceOperation : IRefreshDeviceOperation
    {
        private readonly ICacheRefreshService cacheRefreshService;

        public RefreshDeviceOperation(ICacheRefreshService cacheRefreshService)
        {
            this.cacheRefreshService = cacheRefreshService;
        }

        public string Description => string.Empty;

        public Task RunAsync(Device device, CancellationToken ct)
        {
            return this.cacheRefreshService.RefreshCachesAsync(device.SerialNumber, true);
        }
    }
}
