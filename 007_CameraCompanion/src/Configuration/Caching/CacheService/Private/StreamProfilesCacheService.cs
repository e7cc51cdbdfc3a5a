/*
 * Collects stream profiles for cameras, grouped by the device that holds them. Each camera's own
 * profiles come from IStreamProfilesCache. Each NVR's cached profiles are filtered to those that
 * the default-profile service matches to the camera's serial number and video source index.
 * Lookups by camera id and by device serial both go through the same per-camera routine.
 */
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching.Nvr;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Media.StreamProfiles;
using Common;

namespace CameraCompanion.Configuration.Caching.CacheService.Private
{
    internal class StreamProfilesCacheService : IStreamProfilesCacheService
    {
        private readonly ICameraService cameraService;
        private readonly INvrService nvrService;
        private readonly IDefaultStreamProfileService defaultStreamProfileService;
        private readonly IStreamProfilesCache streamProfilesCache;
        private readonly INvrStreamProfilesCache nvrStreamProfilesCache;

        public StreamProfilesCacheService(
            ICameraService cameraService,
            INvrService nvrService,
            IDefaultStreamProfileService defaultStreamProfileService,
            IStreamProfilesCache streamProfilesCache,
            INvrStreamProfilesCache nvrStreamProfilesCache)
        {
            this.cameraService = cameraService;
            this.nvrService = nvrService;
            this.defaultStreamProfileService = defaultStreamProfileService;
            this.streamProfilesCache = streamProfilesCache;
            this.nvrStreamProfilesCache = nvrStreamProfilesCache;
        }

        public async Task<IImmutableList<CameraStreamProfile>> GetStreamProfilesAsync(CameraId cameraId)
        {
            if (cameraService.TryGetCamera(cameraId, out var camera))
            {
                return await GetStreamProfilesInternalAsync(camera);
            }

            // An unknown camera id gives an empty list, not an error.
            return ImmutableArray<CameraStreamProfile>.Empty;
        }

        public async Task<IImmutableList<CameraStreamProfile>> GetStreamProfilesAsync(SerialNumber serialNumber)
        {
            // The device's cameras are processed concurrently, and the per-camera lists are
            // flattened in camera order; a device with two cameras and one NVR holding profiles
            // for both gives four entries.
            return (
                await Task.WhenAll(cameraService.GetCamerasForDevice(serialNumber).Select(GetStreamProfilesInternalAsync))
            ).SelectMany(r => r).ToImmutableArray();
        }

        private async Task<IImmutableList<CameraStreamProfile>> GetStreamProfilesInternalAsync(Camera camera)
        {
            var result = ImmutableArray.CreateBuilder<CameraStreamProfile>();
            var streamProfiles = await streamProfilesCache.GetStreamProfilesAsync(camera.Id);
            // The camera's own entry always comes first and is added even when its profile list is
            // empty.
            result.Add(new CameraStreamProfile(camera.Device, camera.Id, streamProfiles));
            
            foreach (var device in nvrService.Devices)
            {
                var videoChannelStreamProfiles = await nvrStreamProfilesCache.GetStreamProfilesAsync(device.SerialNumber);
                var profiles = videoChannelStreamProfiles
                                .Where(defaultStreamProfileService.IsProfileFor(camera.SerialNumber, camera.VideoSourceIndex))
                                .ToImmutableArray();
                
                // An NVR appears only when at least one of its profiles matches, so NVRs unrelated
                // to the camera are left out.
                if (profiles.Any())
                {
                    result.Add(new CameraStreamProfile(device, camera.Id, profiles));
                }
            }

            return result.ToImmutable();
        }
    }
}
