/*
 * Deletes the stream profiles cached for a camera from the devices that hold them. ExecuteAsync
 * reads the cached profile containers for the camera's serial number, each naming a device and its
 * profiles, and removes them from all devices in parallel. Any non-fatal failure, in the lookup or
 * in one of the removals, is logged as a warning. The step runs for every removal, whatever the
 * options are.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching.CacheService;
using CameraCompanion.Configuration.Operations.RemoveCameras;
using CameraCompanion.Media.StreamProfiles;

namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
    internal class StreamProfileRemover : IRemoveCameraOperation
    {
        private readonly IStreamProfilesCacheService streamProfilesCacheService;
        private readonly IStreamProfileService streamProfileService;

        public StreamProfileRemover(IStreamProfilesCacheService streamProfilesCacheService, IStreamProfileService streamProfileService)
        {
            this.streamProfilesCacheService = streamProfilesCacheService;
            this.streamProfileService = streamProfileService;
        }

        public OperationOrder OperationOrder => OperationOrder.RemoveStreamProfiles;

        public Task<bool> ShouldExecuteAsync(Camera camera, RemoveCameraOptions options)
        {
            return Task.FromResult(true);
        }

        public async Task<RemoveCameraFlow> ExecuteAsync(Camera camera, RemoveCameraOptions options, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));
            Parameter.RequiresNotNull(options, nameof(options));
            
            Log.Info($"Removing stream profiles for camera {camera}");

            try
            {
                var profileContainers = await streamProfilesCacheService.GetStreamProfilesAsync(camera.SerialNumber);
                // WhenAll waits for every device's removal. If any of them fail, the first
                // exception is rethrown into the catch below only after all have finished, so no
                // removal is abandoned midway.
                await Task.WhenAll(profileContainers.Select(d => streamProfileService.RemoveStreamProfilesAsync(d.OnDevice, d.StreamProfiles, ct)));
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Could not remove stream profiles for camera {camera}. Exception: {ex}.");
            }

            return RemoveCameraFlow.Continue;
        }
    }
}
