/*
 * Caches one value per camera serial number, fetched from the device only when a refresh is
 * requested. RefreshAsync skips a camera whose last refresh succeeded, while ForceRefreshAsync
 * always fetches again. Each refresh is handed to taskCache under the serial number and then runs
 * under a per-serial AsyncLock, which RemoveAsync and SetRefreshResultAsync also take. A non-null
 * result is stored and marks the serial as successfully refreshed. A null result or a non-fatal
 * exception completes waiting readers with the last stored value or the default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Devices;
using Common;
using System.Collections.Concurrent;

namespace CameraCompanion.Configuration.Caching.Manual
{
    public abstract class ManuallyRefreshedDeviceCachePluginBase<T> : CacheBase<SerialNumber, T>, IDeviceCache, IManuallyRefreshedCachePlugin
    {
        private readonly ISimpleTaskCache<SerialNumber> taskCache;

        /// <summary>
        /// One AsyncLock per serial number, created on first use, serializing refresh, removal and
        /// result updates for that serial.
        /// </summary>
        private readonly ConcurrentDictionary<SerialNumber, AsyncLock> locks = new ConcurrentDictionary<SerialNumber, AsyncLock>();
        /// <summary>
        /// True only after a non-null value was stored; it is reset to false by Initialize and at
        /// the start of every refresh.
        /// </summary>
        private readonly ConcurrentDictionary<SerialNumber, bool> successfullyRefreshedCache = new ConcurrentDictionary<SerialNumber, bool>();

        protected ManuallyRefreshedDeviceCachePluginBase(ISimpleTaskCache<SerialNumber> taskCache)
        {
            this.taskCache = taskCache;
        }

        public virtual RefreshPriority RefreshPriority => RefreshPriority.Normal;

        /// <summary>
        /// Refreshes the <paramref name="camera"/>, or returns immediately it has been refreshed earlier.
        /// Execution may be blocked until there are no pending camera refreshes.
        /// </summary>
        public Task RefreshAsync(Camera camera, CancellationToken ct)
        {
            return PerformRefreshAsync(camera, force: false, ct: ct);
        }

        /// <summary>
        /// Starts a refresh for each camera at once and completes when all of them have finished.
        /// </summary>
        public Task RefreshAsync(IEnumerable<Camera> cameras, CancellationToken ct)
        {
            Parameter.RequiresNotNull(cameras);
            return Task.WhenAll(
                from c in cameras
                select RefreshAsync(c, ct)
            );
        }

        public void Initialize(IEnumerable<Camera> cameras)
        {
            Parameter.RequiresNotNull(cameras);
            foreach (var camera in cameras)
            {
                InitializeCachedValue(camera.SerialNumber);
                // Marking each camera as not refreshed makes the first RefreshAsync call fetch
                // from the device.
                SetDeviceRefreshResult(camera.Device, false);
            }
        }

        public Task ForceRefreshAsync(Camera camera, CancellationToken ct)
        {
            return PerformRefreshAsync(camera, force: true, ct: ct);
        }

        public Task ForceRefreshAsync(IEnumerable<Camera> cameras, CancellationToken ct)
        {
            return Task.WhenAll(
                from c in cameras
                select ForceRefreshAsync(c, ct)
            );
        }

        public async Task RemoveAsync(Camera camera)
        {
            Parameter.RequiresNotNull(camera);
            // Uses the same per-serial lock as a refresh, so a removal waits for an in-progress
            // refresh of that camera to finish.
            using (await locks.GetOrAdd(camera.SerialNumber, _ => new AsyncLock()).LockAsync())
            {
                var ignored = default(bool);
                successfullyRefreshedCache.TryRemove(camera.SerialNumber, out ignored);
                RemoveCachedValue(camera.SerialNumber);
            }
        }

        internal async Task SetRefreshResultAsync(string serial, bool result)
        {
            // The string is converted to SerialNumber so it hits the same lock and flag entry as
            // the refresh path.
            using (await locks.GetOrAdd((SerialNumber)serial, _ => new AsyncLock()).LockAsync())
            {
                successfullyRefreshedCache[(SerialNumber)serial] = result;
            }
        }

        protected abstract Task<T> RetrieveValueFromDeviceAsync(Device device, CancellationToken ct);

        protected Task PerformRefreshAsync(Camera camera, bool force, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera);

            return taskCache.RunAsync(camera.SerialNumber, async () =>
            {
                using (await locks.GetOrAdd(camera.SerialNumber, _ => new AsyncLock()).LockAsync())
                {
                    // A non-forced refresh returns without fetching once an earlier fetch
                    // succeeded.
                    if (!force && HasCameraSuccessfullyRefreshedBefore(camera)) return;

                    // Clearing the flag first means that a failure or cancellation leaves it
                    // false, so the next non-forced refresh tries again.
                    SetDeviceRefreshResult(camera.Device, false);

                    try
                    {
                        await RefreshCacheValueAsync(camera.Device, ct);
                    }
                    catch (Exception ex) when (ex.IsNotFatal())
                    {
                        // Waiting readers receive a fallback value before the exception is
                        // rethrown to the caller.
                        SetLastCachedValueOrDefault(camera.SerialNumber);
                        throw;
                    }
                }
            });
        }

        private async Task RefreshCacheValueAsync(Device device, CancellationToken ct)
        {
            Telvonex.Core.Logging.Log.Info($"Refreshing cache for {device}.");

            var result = await RetrieveValueFromDeviceAsync(device, ct);
            // A null result counts as a failure: the success flag stays false and readers receive
            // the fallback value.
            if (result != null)
            {
                // Creates a pending entry if the key is missing or already completed, so the
                // assertion in UpdateCachedValue holds and the new value completes a fresh task.
                InvalidateCachedValue(device.SerialNumber);
                UpdateCachedValue(device.SerialNumber, result);
                SetDeviceRefreshResult(device, true);
            }
            else
            {
                SetLastCachedValueOrDefault(device.SerialNumber);
            }
        }

        private bool HasCameraSuccessfullyRefreshedBefore(Camera camera)
        {
            var status = default(bool);
            return successfullyRefreshedCache.TryGetValue(camera.SerialNumber, out status) && status;
        }

        private void SetDeviceRefreshResult(Device device, bool result)
        {
            // Both the add and the update path store the same result, so the call simply
            // overwrites the flag.
            successfullyRefreshedCache.AddOrUpdate(device.SerialNumber, s1 => result, (s2, v) => result);
        }
    }
}
