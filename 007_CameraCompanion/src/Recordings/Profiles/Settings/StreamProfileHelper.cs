/*
 * Finds a camera's default high or low stream profile among the cached stream profiles. Both
 * public methods get the profile name from the default-profile service, using the camera's serial
 * number and video source index, and then share one private lookup. That lookup reads the cached
 * profile groups for the camera id and the camera's device attributes. For most hardware it picks
 * the group whose device serial matches the camera. For mini cameras it first asks the
 * recorded-video provider for a serial and matches on that instead.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching.CacheService;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Attributes;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.RecordedVideoProvider;

using Common;


namespace CameraCompanion.Recordings.Profiles.Settings
{
    internal class StreamProfileHelper : IStreamProfileHelper
    {
        private readonly IDefaultStreamProfileService defaultStreamProfileService;
        private readonly IStreamProfilesCacheService streamProfileCache;
        private readonly IRecordedVideoProviderService recordedVideoProviderService;
        private readonly IDeviceAttributesStore deviceAttributesStore;

        public StreamProfileHelper(IDefaultStreamProfileService defaultStreamProfileService, IStreamProfilesCacheService streamProfileCache,
            IRecordedVideoProviderService recordedVideoProviderService, IDeviceAttributesStore deviceAttributesStore)
        {
            this.defaultStreamProfileService = defaultStreamProfileService;
            this.streamProfileCache = streamProfileCache;
            this.recordedVideoProviderService = recordedVideoProviderService;
            this.deviceAttributesStore = deviceAttributesStore;
        }

        public Task<StreamProfile> GetHighStreamProfileAsync(Camera camera, CancellationToken ct)
        {
            var streamProfileName = defaultStreamProfileService.GetDefaultHighProfileName(camera.SerialNumber, camera.VideoSourceIndex);
            return GetStreamProfileWithNameAsync(camera, streamProfileName, ct);
        }

        public Task<StreamProfile> GetLowStreamProfileAsync(Camera camera, CancellationToken ct)
        {
            var streamProfileName = defaultStreamProfileService.GetDefaultLowProfileName(camera.SerialNumber, camera.VideoSourceIndex);
            return GetStreamProfileWithNameAsync(camera, streamProfileName, ct);
        }

        [SuppressMessage("ReSharper", "PossibleMultipleEnumeration", Justification = "ReSharper false positive, An ImmutableList does not enumerate more than once")]
        private async Task<StreamProfile> GetStreamProfileWithNameAsync(Camera camera, string name, CancellationToken ct)
        {
            // The cache is read before the hardware check, so both branches search the same list
            // of profile groups.
            var streamProfiles = await streamProfileCache.GetStreamProfilesAsync(camera.Id).ConfigureAwait(false);

            var attr = await deviceAttributesStore.GetAttributesAsync(camera.Device, Devices.ProductInfo.ProductType.Camera).ConfigureAwait(false);
            // SingleOrDefault returns null when nothing matches, and ?. passes that null on, but
            // two groups with the same serial or two profiles with the same name throw; names
            // compare case-sensitively.
            if (!HardwareSupport.IsMiniCamera(attr.HardwareId)) return streamProfiles.SingleOrDefault(p => p.OnDevice.SerialNumber == camera.SerialNumber)
                   ?.StreamProfiles.SingleOrDefault(p => p.Name.Equals(name, StringComparison.Ordinal));

            // The provider's result is cast to string and then to SerialNumber, so a mini camera's
            // profiles are looked up under the provider's serial rather than the camera's own.
            var recorderSerialNumber = (string)await recordedVideoProviderService.GetAsync(camera.SerialNumber, ct).ConfigureAwait(false);

            return streamProfiles.SingleOrDefault(p => p.OnDevice.SerialNumber == (SerialNumber)recorderSerialNumber)
                ?.StreamProfiles.SingleOrDefault(p => p.Name.Equals(name, StringComparison.Ordinal));
        }
    }
}
