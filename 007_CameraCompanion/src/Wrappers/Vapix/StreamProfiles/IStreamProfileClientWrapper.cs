/*
 * Declares create, read, update and remove operations for a device's stream profiles. Reads and
 * removals identify profiles by name. Creation takes several StreamProfile objects at once, while
 * an update takes a single profile.
 */
using CameraCompanion.Devices;
using CameraCompanion.Media;
using CameraCompanion.Media.StreamProfiles;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Wrappers.Vapix.StreamProfiles
{
    public interface IStreamProfileClientWrapper
    {
        Task<IEnumerable<StreamProfile>> GetStreamProfilesAsync(Device device, IEnumerable<string> streamProfileNames,
            CancellationToken ct);
        Task CreateStreamProfilesAsync(Device device, IEnumerable<StreamProfile> streamProfiles, CancellationToken ct);
        Task UpdateStreamProfileAsync(Device device, StreamProfile streamProfile, CancellationToken ct);
        /// <summary>
        /// Removal takes names as an IReadOnlyCollection, so the count is known up front. Reads
        /// accept any IEnumerable of names instead.
        /// </summary>
        Task RemoveStreamProfilesAsync(Device device, IReadOnlyCollection<string> streamProfileNames, CancellationToken ct);
    }
}
