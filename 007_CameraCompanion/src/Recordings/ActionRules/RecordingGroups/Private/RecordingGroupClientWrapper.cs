/*
 * Adapts recording-group calls to the VAPIX client. Each method checks its arguments and converts
 * the application Device to a VAPIX device. It then forwards the call unchanged to
 * IRecordingGroupClient. Listing also copies the result into an immutable array.
 */
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.Recordings.RecordingGroups;

namespace CameraCompanion.Recordings.ActionRules.RecordingGroups.Private
{
    /// <summary>
    /// Holds no state of its own besides the two injected collaborators, so each call converts the
    /// device again.
    /// </summary>
    internal sealed class RecordingGroupClientWrapper : IRecordingGroupClientWrapper
    {
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;
        private readonly IRecordingGroupClient recordingGroupClient;

        public RecordingGroupClientWrapper(
            IToVapixDeviceConverter toVapixDeviceConverter,
            IRecordingGroupClient recordingGroupClient)
        {
            this.toVapixDeviceConverter = toVapixDeviceConverter;
            this.recordingGroupClient = recordingGroupClient;
        }

        public async Task CreateRecordingGroupAsync(
            Device device,
            CreateRecordingGroupRequest createRecordingGroupRequest,
            string diskId,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(createRecordingGroupRequest);
            // diskId must contain non-whitespace text, which is stricter than the null-only check
            // DefaultBufferDurationResolver applies to disk ids.
            Parameter.RequiresNotNullOrWhiteSpace(diskId);

            // Conversion runs only after validation, so invalid arguments fail before the
            // converter is called.
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);

            // ConfigureAwait(false) avoids resuming on the caller's synchronization context, which
            // is why none of these methods touch context-bound state after awaiting.
            await recordingGroupClient.CreateRecordingGroupAsync(
                    vapixDevice,
                    createRecordingGroupRequest,
                    diskId,
                    ct)
                .ConfigureAwait(false);
        }

        public async Task DeleteRecordingGroupAsync(Device device, string id, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            // The group id is passed through as a plain string, for example a RecordingGroupId
            // converted implicitly to its text form.
            Parameter.RequiresNotNullOrWhiteSpace(id);

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);

            await recordingGroupClient.DeleteRecordingGroupAsync(vapixDevice, id, ct)
                .ConfigureAwait(false);
        }

        public async Task<IImmutableList<RecordingGroup>> ListRecordingGroupsAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);

            var list = await recordingGroupClient
                .ListRecordingGroupsAsync(vapixDevice, ct)
                .ConfigureAwait(false);
            // A null list from the client stays null for the caller, and a non-null one is copied
            // into an ImmutableArray, so later changes to the client's collection do not show
            // through.
            return list?.ToImmutableArray();
        }

        public async Task UpdateRecordingGroupAsync(
            Device device,
            UpdateRecordingGroupRequest recordingGroupRequest,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(recordingGroupRequest);

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            // The update request is forwarded as is, with no disk id, unlike creation.
            await recordingGroupClient.UpdateRecordingGroupAsync(vapixDevice, recordingGroupRequest, ct)
                .ConfigureAwait(false);
        }
    }
}
