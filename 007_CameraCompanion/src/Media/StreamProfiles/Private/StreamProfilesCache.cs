/*
 * Keeps the list of stream profiles for each camera, filled from streamProfileService when
 * refreshed. A refresh invalidates the entry, fetches and stores the new list. If the fetch fails,
 * it restores the last cached value, or the empty default, and rethrows. RemoveAsync serializes
 * per camera through an AsyncLock and drops the entry only once cameraService no longer knows a
 * device with that serial number.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching;

namespace CameraCompanion.Media.StreamProfiles.Private
{
    [SingleInstance]
    internal class StreamProfilesCache : CameraCacheBase<IImmutableList<StreamProfile>>, IStreamProfilesCache, ICachePlugin
    {
        /// <summary>
        /// One lock per camera id, created on first use; only RemoveAsync takes it.
        /// </summary>
        private readonly ConcurrentDictionary<CameraId, AsyncLock> cacheLocks = new ConcurrentDictionary<CameraId, AsyncLock>();
        private readonly IStreamProfileService streamProfileService;
        private readonly ICameraService cameraService;

        public StreamProfilesCache(IStreamProfileService streamProfileService, ICameraService cameraService)
        {
            this.streamProfileService = streamProfileService;
            this.cameraService = cameraService;
        }

        public RefreshPriority RefreshPriority => RefreshPriority.High;

        public Task<IImmutableList<StreamProfile>> GetStreamProfilesAsync(CameraId cameraId)
        {
            return GetCachedValueAsync(cameraId);
        }

        public async Task RefreshAsync(Camera camera, CancellationToken ct)
        {
            // The entry is invalidated before the fetch; on success it is replaced with the
            // fetched list copied into an immutable array.
            InvalidateCachedValue(camera.Id);

            try
            {
                var streamProfiles = await streamProfileService.GetStreamProfilesAsync(camera.Device, camera.VideoSourceIndex, ct);
                UpdateCachedValue(camera.Id, streamProfiles.ToImmutableArray());
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to get stream profiles for {camera}. {e}");
                // Retry gets all or none on stream profiles, we need to set last known value on failure to make sure there are something to work with.
                SetLastCachedValueOrDefault(camera.Id);
                // Rethrown after restoring the entry, so callers still see the failure while
                // readers keep a usable value.
                throw;
            }
        }

        public Task RefreshAsync(IEnumerable<Camera> cameras, CancellationToken ct)
        {
            Parameter.RequiresNotNull(cameras, nameof(cameras));

            // Refreshes run concurrently. The combined task faults if any camera fails, while the
            // other cameras still update their own entries.
            return Task.WhenAll(cameras.Select(c => RefreshAsync(c, ct)));
        }

        public void Initialize(IEnumerable<Camera> cameras)
        {
            Parameter.RequiresNotNull(cameras, nameof(cameras));

            foreach (var cameraId in cameras.Select(c => c.Id))
            {
                InitializeCachedValue(cameraId);
            }
        }

        public async Task RemoveAsync(Camera camera)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));

            using (await cacheLocks.GetOrAdd(camera.Id, _ => new AsyncLock()).LockAsync(CancellationToken.None))
            {
                // A camera whose device is still known by serial number keeps its cache entry.
                if (cameraService.TryGetDevice(camera.SerialNumber, out var _))
                {
                    return;
                }

                RemoveCachedValue(camera.Id);
            }
        }

        protected override IImmutableList<StreamProfile> GetDefaultValue(CameraId cameraId)
        {
            // An empty list serves as the fallback when no fetched value exists.
            return ImmutableArray<StreamProfile>.Empty;
        }
    }
}
