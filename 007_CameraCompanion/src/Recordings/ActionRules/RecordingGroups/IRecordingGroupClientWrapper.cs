/*
 * Wraps create, list, update and delete of recording groups on a device, and each call is
 * asynchronous and cancellable. Creation takes the disk id separately from the request, and
 * deletion takes only the group's string id.
 */
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.Recordings.RecordingGroups;
using CameraCompanion.Devices;

namespace CameraCompanion.Recordings.ActionRules.RecordingGroups
{
    internal interface IRecordingGroupClientWrapper
    {
        Task CreateRecordingGroupAsync(Device device, CreateRecordingGroupRequest createRecordingGroupRequest, string diskId, CancellationToken ct);

        Task DeleteRecordingGroupAsync(Device device, string id, CancellationToken ct);

        Task<IImmutableList<RecordingGroup>> ListRecordingGroupsAsync(Device device, CancellationToken ct);

        Task UpdateRecordingGroupAsync(Device device, UpdateRecordingGroupRequest recordingGroupRequest, CancellationToken ct);
    }
}
