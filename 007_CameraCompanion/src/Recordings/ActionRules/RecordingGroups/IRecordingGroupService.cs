/*
 * Adds, updates and deletes the recording groups for a camera on a given device, and checks
 * whether a supplied list of groups is valid for a camera.
 */
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.Recordings.RecordingGroups;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Recordings.ActionRules.RecordingGroups
{
    public interface IRecordingGroupService
    {
        /// <summary>
        /// retentionTimeInDays is nullable, so a caller may pass no retention value at all.
        /// </summary>
        Task AddOrUpdateRecordingGroupsAsync(Device onDevice, Camera camera, int? retentionTimeInDays, CancellationToken ct);

        Task DeleteRecordingGroupsAsync(Device onDevice, Camera camera, CancellationToken ct);

        Task<bool> HasValidRecordingGroupsAsync(Camera camera, IImmutableList<RecordingGroup> recordingGroups);
    }
}
