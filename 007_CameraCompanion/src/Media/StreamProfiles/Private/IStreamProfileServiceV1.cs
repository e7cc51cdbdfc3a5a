/*
 * Declares device-scoped stream profile operations: listing all profile names, reading one profile
 * or several by name, and updating, creating or removing profiles. Every call is asynchronous and
 * takes a cancellation token.
 */
using CameraCompanion.Devices;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Media.StreamProfiles.Private
{
    internal interface IStreamProfileServiceV1
    {
        Task<IImmutableList<string>> GetAllStreamProfileNamesAsync(Device device, CancellationToken ct);

        Task<StreamProfile> TryGetStreamProfileAsync(Device device, string streamProfileName, CancellationToken ct);

        Task<IImmutableList<StreamProfile>> GetStreamProfilesAsync(Device device, IEnumerable<string> streamProfileNames, CancellationToken ct);

        Task UpdateStreamProfileAsync(Device device, StreamProfile profile, CancellationToken ct);

        Task CreateStreamProfilesAsync(Device device, IEnumerable<StreamProfile> streamProfilesToAdd, CancellationToken ct);

        /// <summary>
        /// Removal here takes whole StreamProfile objects, whereas the V2 interface removes by a
        /// list of names.
        /// </summary>
        Task RemoveStreamProfilesAsync(Device device, IEnumerable<StreamProfile> profilesToRemove, CancellationToken ct);
    }
}
