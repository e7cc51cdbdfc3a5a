/*
 * Declares the second set of device-scoped stream profile operations. It covers listing names,
 * reading one or several profiles, creating, updating and removing, with every call asynchronous
 * and cancellable.
 */
using CameraCompanion.Devices;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Media.StreamProfiles.Private
{
    internal interface IStreamProfileServiceV2
    {
        Task<StreamProfile> TryGetStreamProfileAsync(Device device, string streamProfileName, CancellationToken ct);

        /// <summary>
        /// Shares its parameter types with GetStreamProfilesAsync below, so callers choose between
        /// the two only by method name.
        /// </summary>
        Task<IImmutableList<StreamProfile>> GetStreamProfilesContainingNamesAsync(
            Device device,
            IEnumerable<string> streamProfileNames,
            CancellationToken ct);

        Task<IImmutableList<StreamProfile>> GetStreamProfilesAsync(Device device,
            IEnumerable<string> streamProfileNames,
            CancellationToken ct);
        
        Task CreateStreamProfilesAsync(Device device, IEnumerable<StreamProfile> streamProfiles, CancellationToken ct);
        
        Task UpdateStreamProfileAsync(Device device, StreamProfile streamProfile, CancellationToken ct);
        
        /// <summary>
        /// Takes a concrete List of profile names rather than profile objects, unlike the V1
        /// removal method.
        /// </summary>
        Task RemoveStreamProfilesAsync(Device device, List<string> streamProfileNames, CancellationToken ct);

        Task<IImmutableList<string>> GetAllStreamProfileNamesAsync(Device device, CancellationToken ct);
    }
}
