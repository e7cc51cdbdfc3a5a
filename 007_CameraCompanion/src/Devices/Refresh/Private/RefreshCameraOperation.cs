/*
 * Wraps a cache refresh as a camera operation. Running it hands the camera to the shared cache
 * refresh service with the flag argument set to true and returns that service's task, so
 * completion and faults come from there.
 */
namespace CameraCompanion.Devices.Refresh.Private
{
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using System.Threading.Tasks;

    using CameraCompanion.Cameras;
    using CameraCompanion.Configuration.Caching;
    using CameraCompanion.Configuration.Operations;

    internal class RefreshCameraOperation : IRefreshCameraOperation
    {
        private readonly ICacheRefreshService cacheRefreshService;

        public RefreshCameraOperation(ICacheRefreshService cacheRefreshService)
        {
            this.cacheRefreshService = cacheRefreshService;
        }

        public string Description => string.Empty;

        public Task RunAsync(Camera camera, CancellationToken ct)
        {
            return this.cacheRefreshService.RefreshCachesAsync(camera, true);
        }
    }
}
