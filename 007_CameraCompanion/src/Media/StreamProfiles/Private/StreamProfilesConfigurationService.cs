/*
 * Applies default stream profile changes to devices. Installing builds only the default profiles
 * that are missing and creates them on the target device. Removing reads the cached profile
 * results for a camera, keeps those for the given device, and removes each result's profiles
 * concurrently.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Contracts;

using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching.CacheService;
using CameraCompanion.Devices;

namespace CameraCompanion.Media.StreamProfiles.Private
{
    internal class StreamProfilesConfigurationService : IStreamProfilesConfigurationService
    {
        private readonly IStreamProfileBuilderService streamProfileBuilderService;
        private readonly IStreamProfileService streamProfileService;
        private readonly IStreamProfilesCacheService streamProfilesCacheService;

        public StreamProfilesConfigurationService(
            IStreamProfileBuilderService streamProfileBuilderService,
            IStreamProfileService streamProfileService,
            IStreamProfilesCacheService streamProfilesCacheService)
        {
            this.streamProfileBuilderService = streamProfileBuilderService;
            this.streamProfileService = streamProfileService;
            this.streamProfilesCacheService = streamProfilesCacheService;
        }

        public async Task InstallMissingDefaultProfilesAsync(StreamProfileParameters streamProfileParameters, CancellationToken ct)
        {
            Parameter.RequiresNotNull(streamProfileParameters, nameof(streamProfileParameters));
            // The parameters are logged through their ToString before any device call.
            Log.Info($"Installing missing stream profiles: {streamProfileParameters}.");

            // Only the profiles reported missing are created, so running this twice does not
            // request the same profiles again unless the builder reports them missing again.
            var streamProfilesToBeInstalled = await streamProfileBuilderService.BuildMissingDefaultStreamProfilesAsync(streamProfileParameters, ct);
            await streamProfileService.CreateStreamProfilesAsync(streamProfileParameters.OnDevice, streamProfilesToBeInstalled, ct);
        }

        public async Task RemoveStreamProfilesAsync(Device device, Camera camera, CancellationToken ct)
        {
            Log.Info($"Removing default stream profiles on {device} for {camera}.");

            // Cache entries are matched with ==, and each matching entry starts its own removal;
            // Task.WhenAll waits for all of them. With no match, it completes at once without any
            // device call.
            await Task.WhenAll((await streamProfilesCacheService.GetStreamProfilesAsync(camera.Id))
                .Where(d => d.OnDevice == device)
                .Select(deviceResult => streamProfileService.RemoveStreamProfilesAsync(
                    deviceResult.OnDevice, deviceResult.StreamProfiles, ct)));
        }
    }
}
