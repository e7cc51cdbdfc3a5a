/*
 * Caches PTZ capabilities per camera id, so each video source of a device has its own entry. A
 * refresh invalidates the entry, asks the PTZ client for that camera's video source and stores the
 * answer. On failure the entry gets the last cached value or the default and the error is
 * rethrown. Initialize, refresh and remove work on individual cameras, and removal happens at once
 * without locking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Vapix.Ptz;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching;

namespace CameraCompanion.Devices.Ptz.Private
{
    [SingleInstance]
    internal class PtzCapabilitiesCache :
        CameraCacheBase<PtzCapabilities>,
        ICachePlugin,
        IPtzCapabilitiesCache
    {
        private readonly IPtzClient ptzClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public PtzCapabilitiesCache(
            IPtzClient ptzClient,
            IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.ptzClient = ptzClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        public RefreshPriority RefreshPriority => RefreshPriority.High;

        public Task<PtzCapabilities> GetPtzCapabilitiesAsync(CameraId cameraId)
        {
            return GetCachedValueAsync(cameraId);
        }

        public async Task RefreshAsync(Camera camera, CancellationToken ct)
        {
            // The entry is invalidated before the request. The failure path below sets it to the
            // last cached value or the default.
            InvalidateCachedValue(camera.Id);

            try
            {
                var ptzCapabilities = await ptzClient.GetPtzCapabilitiesAsync(
                    source: toVapixDeviceConverter.ToVapixVideoSource(camera),
                    ct);

                UpdateCachedValue(camera.Id, ptzCapabilities);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to get PTZ capabilities for {camera}, {e}");
                SetLastCachedValueOrDefault(camera.Id);
                throw;
            }
        }

        public Task RefreshAsync(IEnumerable<Camera> cameras, CancellationToken ct)
        {
            Parameter.RequiresNotNull(cameras, nameof(cameras));

            // All cameras are refreshed concurrently. Task.WhenAll waits for every one and faults
            // if any of them failed.
            return Task.WhenAll(
                from camera in cameras select RefreshAsync(camera, ct));
        }

        public void Initialize(IEnumerable<Camera> cameras)
        {
            Parameter.RequiresNotNull(cameras, nameof(cameras));

            // Ids are not de-duplicated here, so a repeated camera id is initialized again.
            foreach (var cameraIds in cameras.Select(c => c.Id))
            {
                InitializeCachedValue(cameraIds);
            }
        }

        public Task RemoveAsync(Camera camera)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));

            // The entry is removed immediately, without a lock and without checking whether the
            // camera is still present.
            RemoveCachedValue(camera.Id);
            return Task.CompletedTask;
        }

        protected override PtzCapabilities GetDefaultValue(CameraId cameraId)
        {
            // The fallback reports no aux, pan/tilt or home support, so an unreachable camera
            // shows no PTZ controls.
            return new PtzCapabilities(
                hasAuxSupport: false,
                hasPanTiltSupport: false,
                hasHomeSupport: false);
        }
    }
}
