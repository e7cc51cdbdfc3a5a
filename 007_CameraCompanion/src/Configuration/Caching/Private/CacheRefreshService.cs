/*
 * Runs cache refreshes for a whole device or for a single camera, each under a cancellation source
 * that removingCancellationProvider creates for that serial number or camera id. The source is
 * disposed once the refresh completes. Manual caches are included only when the caller asks for
 * them.
 */
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.CollectionChanges;
using Common;

namespace CameraCompanion.Configuration.Caching.Private
{
    [SingleInstance]
    internal class CacheRefreshService : ICacheRefreshService
    {
        private readonly IDeviceCacheService deviceCacheService;
        private readonly ICameraCacheService cameraCacheService;
        private readonly IRemovingCancellationProvider removingCancellationProvider;

        public CacheRefreshService(
            IDeviceCacheService deviceCacheService,
            ICameraCacheService cameraCacheService,
            IRemovingCancellationProvider removingCancellationProvider)
        {
            this.deviceCacheService = deviceCacheService;
            this.cameraCacheService = cameraCacheService;
            this.removingCancellationProvider = removingCancellationProvider;
        }

        public async Task RefreshCachesAsync(SerialNumber serialNumber, bool includeManualCaches = false)
        {
            Log.Info($"Cache refresh for {serialNumber}. IncludeManualCaches={includeManualCaches}.");
            // The token from this source is passed to every refresh below, and the source is
            // disposed when the refresh ends, whether it succeeds or fails.
            using (var cts = removingCancellationProvider.Create(serialNumber))
            {
                // The device refresh and the camera refresh run concurrently; awaiting WhenAll
                // waits for both before rethrowing any failure.
                await Task.WhenAll(new List<Task>
                {
                    deviceCacheService.RefreshAsync(serialNumber, cts.Token),
                    cameraCacheService.RefreshAsync(serialNumber, includeManualCaches, cts.Token)
                });
            }
        }

        /// <summary>
        /// Refreshes only the camera caches, and only for this camera, leaving the device caches
        /// untouched.
        /// </summary>
        public async Task RefreshCachesAsync(Camera camera, bool includeManualCaches = false)
        {
            Log.Info($"Cache refresh for {camera}. IncludeManualCaches={includeManualCaches}.");
            using (var cts = removingCancellationProvider.Create(camera.Id))
            {
                await cameraCacheService.RefreshAsync(new[] { camera }, includeManualCaches, cts.Token);
            }
        }
    }
}
