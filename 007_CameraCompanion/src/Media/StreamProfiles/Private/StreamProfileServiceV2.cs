/*
 * Exposes stream-profile operations for a device by checking arguments for null and delegating to
 * the injected client wrapper, turning returned profiles into immutable lists. Name-based lookups
 * fetch profiles and then filter or pick among them locally. Create and update log VAPIX failures
 * as warnings before rethrowing them to the caller.
 */
using CameraCompanion.Devices;
using CameraCompanion.Wrappers.Vapix.StreamProfiles;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using CameraCompanion.Media.StreamProfiles.Private;
using Telvonex.Core.Logging;
using System.Runtime.CompilerServices;

namespace CameraCompanion.Media.StreamProfiles.Private {
    internal class StreamProfileServiceV2 : IStreamProfileServiceV2 {

        private readonly IStreamProfileClientWrapper streamProfileClientWrapper;

        public StreamProfileServiceV2(IStreamProfileClientWrapper streamProfileClientWrapper) {
            this.streamProfileClientWrapper = streamProfileClientWrapper;
        }

        public async Task<StreamProfile> TryGetStreamProfileAsync(
            Device device, string streamProfileName, CancellationToken ct) {
            device.RequiresNotNull(nameof(device));
            streamProfileName.RequiresNotNull(nameof(streamProfileName));

            // Asks for just the one name. SingleOrDefault gives null when nothing comes back and
            // throws if the wrapper returns more than one profile.
            return (await streamProfileClientWrapper.GetStreamProfilesAsync(device, new List<string> { streamProfileName }, ct)).SingleOrDefault();
        }

        public async Task<IImmutableList<StreamProfile>> GetStreamProfilesContainingNamesAsync(Device device, IEnumerable<string> streamProfileNames, CancellationToken ct) {
            device.RequiresNotNull(nameof(device));
            streamProfileNames.RequiresNotNull(nameof(streamProfileNames));

            // Fetches with an empty name list and filters here. A profile is kept when its name
            // contains any requested name as a case-sensitive substring, so "Cam" matches
            // "Cam_High". An empty name list yields an empty result.
            IEnumerable<StreamProfile> streamProfiles = await streamProfileClientWrapper.GetStreamProfilesAsync(device, Enumerable.Empty<string>(), ct);

            return ImmutableArray.ToImmutableArray(streamProfiles.Where(sp => streamProfileNames.Any(name => sp.Name.Contains(name))));
        }

        public async Task<IImmutableList<StreamProfile>> GetStreamProfilesAsync(Device device, IEnumerable<string> streamProfileNames, CancellationToken ct) {
            device.RequiresNotNull(nameof(device));
            streamProfileNames.RequiresNotNull(nameof(streamProfileNames));

            // Passes the names through unchanged, leaving the matching to the wrapper.
            return ImmutableArray.ToImmutableArray(await streamProfileClientWrapper.GetStreamProfilesAsync(device, streamProfileNames, ct));
        }

        public async Task CreateStreamProfilesAsync(Device device, IEnumerable<StreamProfile> streamProfiles, CancellationToken ct) {
            device.RequiresNotNull(nameof(device));
            streamProfiles.RequiresNotNull(nameof(streamProfiles));

            try {
                await streamProfileClientWrapper.CreateStreamProfilesAsync(device, streamProfiles, ct);
            } catch (Telvonex.Vapix.VapixException ex) {
                Log.Warn($"Failed to create stream profiles on device: {device}, {ex}");
                // A bare throw rethrows the same exception, with its original stack trace, after
                // logging.
                throw;
            }
        }

        public async Task UpdateStreamProfileAsync(Device device, StreamProfile streamProfile, CancellationToken ct) {
            device.RequiresNotNull(nameof(device));
            streamProfile.RequiresNotNull(nameof(streamProfile));
            try {
                await streamProfileClientWrapper.UpdateStreamProfileAsync(device, streamProfile, ct);
            } catch (Telvonex.Vapix.VapixException ex) {
                Log.Warn($"Failed to update the stream profile on device: {device}, {ex}");
                throw;
            }
        }

        public Task RemoveStreamProfilesAsync(Device device, List<string> streamProfileNames, CancellationToken ct) {
            device.RequiresNotNull(nameof(device));
            streamProfileNames.RequiresNotNull(nameof(streamProfileNames));

            // Returns the wrapper's task without awaiting it, so failures here are not logged as
            // they are for create and update.
            return streamProfileClientWrapper.RemoveStreamProfilesAsync(device, streamProfileNames, ct);
        }

        public async Task<IImmutableList<string>> GetAllStreamProfileNamesAsync(Device device, CancellationToken ct) {
            // Uses the same empty-name-list fetch as the containment search and projects each
            // profile to its name.
            return ImmutableArray.ToImmutableArray((await streamProfileClientWrapper.GetStreamProfilesAsync(device, Enumerable.Empty<string>(), ct)).Select(p => p.Name));
        }
    }
}
