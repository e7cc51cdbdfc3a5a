/*
 * Keeps per-camera and per-device parameter caches filled from one parameter request per physical
 * device. Each camera-level and device-level cache is wrapped in a common ICacheWrapper, so
 * initialization, invalidation, update and removal treat both kinds alike. A refresh groups the
 * cameras by serial number. For each group it invalidates the caches, requests the union of all
 * parameter names they need, and hands the reply to every wrapper. On a VapixException the
 * wrappers fall back to their last values before the error is rethrown.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Cameras;
using CameraCompanion.Wrappers.Vapix.Param;
using Common;
using Common.Extensions;

namespace CameraCompanion.Configuration.Caching.Private
{
    [SingleInstance]
    internal class ParameterCachePlugin : ICachePlugin
    {
        private readonly IParamClientWrapper paramClientWrapper;
        /// <summary>
        /// Camera wrappers come first, then device wrappers; every loop over the caches follows
        /// this order.
        /// </summary>
        private readonly IEnumerable<ICacheWrapper> caches;

        public ParameterCachePlugin(
            IParamClientWrapper paramClientWrapper,
            ICameraService cameraService,
            IEnumerable<ICameraParameterCache> paramClientCameraCaches,
            IEnumerable<IDeviceParameterCache> paramClientDeviceCaches)
        {
            this.paramClientWrapper = paramClientWrapper;
            // Select and Concat are deferred, so each enumeration of caches builds fresh wrapper
            // objects around the same underlying caches. This works only because the wrappers keep
            // no state beyond their references.
            var cameraParameterCacheWrappers = paramClientCameraCaches.Select(cameraParamCache => new CameraParameterCacheWrapper(cameraParamCache));
            var deviceParameterCacheWrappers = paramClientDeviceCaches.Select(deviceParamCache => new DeviceParameterCacheWrapper(deviceParamCache, cameraService));
            this.caches = cameraParameterCacheWrappers.Concat<ICacheWrapper>(deviceParameterCacheWrappers);
        }

        /// <summary>
        /// Camera wrappers act per camera Id and video source index; device wrappers act per serial
        /// number and collapse cameras that share one.
        /// </summary>
        private interface ICacheWrapper : ICache<Camera>
        {
            void UpdateCachedValues(IEnumerable<Camera> cameras, NameValueCollection parameters);

            void InitializeCachedValue(IEnumerable<Camera> cameras);

            void InvalidateCachedValue(IEnumerable<Camera> cameras);

            IReadOnlyList<string> GetRequestParameters(uint videoSourceIndex);
        }

        /// <summary>
        /// High priority makes CameraCacheService refresh this plugin before any Normal-priority
        /// plugin.
        /// </summary>
        public RefreshPriority RefreshPriority => RefreshPriority.High;

        /// <summary>
        /// Runs synchronously and returns a completed task; each wrapper decides whether its entry
        /// for this camera is removed.
        /// </summary>
        public Task RemoveAsync(Camera camera)
        {
            Parameter.RequiresNotNull(camera);
            Log.Info($"Remove caches started for camera: {camera}");
            foreach (var cache in this.caches)
            {
                Log.Debug("Removing cache {0}", cache);
                cache.RemoveCachedValue(camera);
            }

            Log.Info($"Remove caches finished for camera: {camera}");
            return Task.CompletedTask;
        }

        public void Clear()
        {
            Log.Info("Clearing all parameter caches started");
            foreach (var cache in this.caches)
            {
                cache.Clear();
            }
            Log.Info("Clearing all parameter caches finished");
        }

        public Task RefreshAsync(Camera camera, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera);
            return this.RefreshAsync(new[] { camera }, ct);
        }

        public Task RefreshAsync(IEnumerable<Camera> cameras, CancellationToken ct)
        {
            Parameter.RequiresNotNull(cameras);
            // Each serial-number group costs one parameter request, and the groups run
            // concurrently. For example, cameras on devices A, A and B give two requests.
            return Task.WhenAll(cameras
                .GroupBy(c => c.SerialNumber)
                .Select(c => this.RefreshDeviceCamerasAsync(c, ct)));
        }

        public void Initialize(IEnumerable<Camera> cameras)
        {
            Parameter.RequiresNotNull(cameras);

            foreach (var cache in this.caches)
            {
                cache.InitializeCachedValue(cameras);
            }
        }

        private void Invalidate(IEnumerable<Camera> cameras)
        {
            foreach (var cache in this.caches)
            {
                cache.InvalidateCachedValue(cameras);
            }
        }

        private async Task RefreshDeviceCamerasAsync(
            IEnumerable<Camera> cameras,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(cameras);
            Parameter.Requires(cameras.Any());
            // Both checks hold for groups built by RefreshAsync: GroupBy yields no empty group,
            // and each group shares one serial number.
            Parameter.Requires(cameras.AreEqualBy(c => c.SerialNumber));

            Log.Info("Starting refresh of caches for {0}", string.Join(", ", cameras));

            try
            {
                // Invalidation precedes the request, so an exception other than VapixException
                // leaves the entries invalidated without the fallback below.
                this.Invalidate(cameras);

                // Names for every camera's video source index, deduplicated and materialized once.
                // Device-cache names are the same for every index, so they appear once.
                IEnumerable<string> combinedParameters = cameras
                    .SelectMany(c => this.GetRequestParameters(c.VideoSourceIndex))
                    .Distinct()
                    .ToList();

                // Any camera's Device serves the whole group, since all of its cameras share one
                // serial number.
                NameValueCollection parameters = await this.paramClientWrapper.GetParametersAsync(cameras.First().Device, combinedParameters, ct);
                
                foreach (ICacheWrapper cacheWrapper in this.caches)
                {
                    cacheWrapper.UpdateCachedValues(cameras, parameters);
                }

                Log.Info("Finished refresh of caches for {0}", string.Join(",", cameras));
            }
            catch (VapixException ex)
            {
                Log.Warn($"Could not refresh cache for: {string.Join(",", cameras)}, Exception: {ex}");
                // Each wrapper restores the last value or a default for every camera before the
                // exception is rethrown to CameraCacheService.
                foreach (ICacheWrapper cacheWrapper in this.caches)
                {
                    foreach (var camera in cameras)
                    {
                        cacheWrapper.SetLastCachedValueOrDefault(camera);
                    }
                }

                throw;
            }
        }

        /// <summary>
        /// Unions the request parameters of every wrapper for one video source index, without
        /// duplicates.
        /// </summary>
        private string[] GetRequestParameters(uint videoSourceIndex)
        {
            return this.caches
                .SelectMany(paramClientCache => paramClientCache.GetRequestParameters(videoSourceIndex))
                .Distinct()
                .ToArray();
        }

        /// <summary>
        /// Forwards each operation to a camera-level cache keyed by camera Id, with one call per
        /// camera.
        /// </summary>
        private class CameraParameterCacheWrapper : ICacheWrapper
        {
            private readonly ICameraParameterCache cache;

            public CameraParameterCacheWrapper(ICameraParameterCache cache)
            {
                this.cache = cache;
            }

            public void RemoveCachedValue(Camera camera)
            {
                this.cache.RemoveCachedValue(camera.Id);
            }

            public void SetLastCachedValueOrDefault(Camera camera)
            {
                this.cache.SetLastCachedValueOrDefault(camera.Id);
            }

            public void InitializeCachedValue(IEnumerable<Camera> cameras)
            {
                foreach (var camera in cameras)
                {
                    this.InitializeCachedValue(camera);
                }
            }

            public void InitializeCachedValue(Camera camera)
            {
                this.cache.InitializeCachedValue(camera.Id);
            }

            public void InvalidateCachedValue(IEnumerable<Camera> cameras)
            {
                foreach (var camera in cameras)
                {
                    this.InvalidateCachedValue(camera);
                }
            }

            public void InvalidateCachedValue(Camera camera)
            {
                this.cache.InvalidateCachedValue(camera.Id);
            }

            public void Clear()
            {
                this.cache.Clear();
            }

            public void UpdateCachedValues(IEnumerable<Camera> cameras, NameValueCollection parameters)
            {
                foreach (var camera in cameras)
                {
                    // Every camera is updated from the same shared reply, together with its own
                    // VideoSourceIndex.
                    this.cache.UpdateCachedValue(camera.Id, parameters, camera.VideoSourceIndex);
                }
            }

            public IReadOnlyList<string> GetRequestParameters(uint videoSourceIndex)
            {
                return this.cache.GetRequestParameters(videoSourceIndex);
            }
        }

        /// <summary>
        /// Forwards operations to a device-level cache keyed by serial number. Two cameras on one
        /// device cause a single initialize, invalidate or update call.
        /// </summary>
        private class DeviceParameterCacheWrapper : ICacheWrapper
        {
            private readonly IDeviceParameterCache cache;
            private readonly ICameraService cameraService;

            public DeviceParameterCacheWrapper(IDeviceParameterCache cache, ICameraService cameraService)
            {
                this.cache = cache;
                this.cameraService = cameraService;
            }

            public void RemoveCachedValue(Camera camera)
            {
                // The device entry is removed only when GetCamerasForDevice, given this camera's
                // Id, returns exactly one camera; with any other count the entry is kept.
                if (this.cameraService.GetCamerasForDevice(camera.Id).Count == 1)
                {
                    this.cache.RemoveCachedValue(camera.SerialNumber);
                }
            }

            public void SetLastCachedValueOrDefault(Camera camera)
            {
                // Not deduplicated: after a failed refresh it runs once per camera, so a device
                // with two cameras has its entry restored twice.
                this.cache.SetLastCachedValueOrDefault(camera.SerialNumber);
            }

            public void InitializeCachedValue(IEnumerable<Camera> cameras)
            {
                foreach (var camera in cameras.DistinctBy(c => c.SerialNumber))
                {
                    this.InitializeCachedValue(camera);
                }
            }

            public void InitializeCachedValue(Camera camera)
            {
                this.cache.InitializeCachedValue(camera.SerialNumber);
            }

            public void InvalidateCachedValue(IEnumerable<Camera> cameras)
            {
                foreach (var camera in cameras.DistinctBy(c => c.SerialNumber))
                {
                    this.InvalidateCachedValue(camera);
                }
            }

            public void InvalidateCachedValue(Camera camera)
            {
                this.cache.InvalidateCachedValue(camera.SerialNumber);
            }

            public void Clear()
            {
                this.cache.Clear();
            }

            public void UpdateCachedValues(IEnumerable<Camera> cameras, NameValueCollection parameters)
            {
                foreach (Camera camera in cameras.DistinctBy(c => c.SerialNumber))
                {
                    this.cache.UpdateCachedValue(camera.SerialNumber, parameters);
                }
            }

            public IReadOnlyList<string> GetRequestParameters(uint videoSourceIndex)
            {
                // The index is ignored, and every video source gets the same parameter list.
                return this.cache.RequestParameters;
            }
        }
    }
}
