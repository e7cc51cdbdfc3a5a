/*
 * Reads and changes the stream profiles stored on a device. It lists names, fetches one by name,
 * lists those of a video source, and creates, updates or removes profiles. Every call is
 * asynchronous and can be cancelled.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;

namespace CameraCompanion.Media.StreamProfiles
{
    internal interface IStreamProfileService
    {
        Task<IImmutableList<string>> GetStreamProfileNamesAsync( Device device, CancellationToken ct);

        Task<StreamProfile> TryGetStreamProfileAsync( Device device, string streamProfileName, CancellationToken ct);

        Task<IImmutableList<StreamProfile>> GetStreamProfilesAsync( Device device, uint videoSourceIndex, CancellationToken ct);

        Task CreateStreamProfilesAsync( Device device, IImmutableList<StreamProfile> streamProfiles, CancellationToken ct);

        Task UpdateStreamProfileAsync( Device device, StreamProfile profile, CancellationToken ct);

        /// <summary>
        /// Accepts any enumerable of profiles to remove, while creation takes an immutable list.
        /// </summary>
        Task RemoveStreamProfilesAsync( Device device, IEnumerable<StreamProfile> profilesToRemove, CancellationToken ct);
    }
}
