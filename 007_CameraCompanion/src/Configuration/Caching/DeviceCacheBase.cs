/*
 * Base class for caches keyed by device serial number. New values are produced through an injected
 * task cache that uses the same serial-number key, and the result is then stored in this cache.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using Common;

namespace CameraCompanion.Configuration.Caching
{
    public abstract class DeviceCacheBase<T> : CacheBase<SerialNumber, T>, IDeviceCache
    {
        private readonly CameraCompanion.Common.Service.Cache.ITaskCache<SerialNumber, T> taskCache;

        protected DeviceCacheBase(CameraCompanion.Common.Service.Cache.ITaskCache<SerialNumber, T> taskCache)
        {
            this.taskCache = taskCache;
        }

        protected async Task UpdateDeviceCacheAsync(
            Camera camera,
            CancellationToken ct,
            Func<Camera, CancellationToken, Task<T>> valueProvider)
        {
            // The old entry is invalidated before the fetch starts. The new value is stored only
            // after the awaited call returns, so if the provider throws, the entry stays
            // invalidated.
            this.InvalidateCachedValue(camera.SerialNumber);
            // The lambda captures both the camera and the token; the token goes to the value
            // provider, not to the task cache.
            T result = await this.taskCache.RunAsync(
                camera.SerialNumber, () => valueProvider(camera, ct), forceNewTask: false);
            this.UpdateCachedValue(camera.SerialNumber, result);
        }
    }
}
