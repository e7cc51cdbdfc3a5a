/*
 * Keeps four recording groups per camera on a device in line with values derived from the camera:
 * high and low quality, each in continuous and motion mode. CreateRecordingGroupIds yields the
 * four ids. CreateRecordingGroupRequests turns each id into an update request from the default
 * stream profile, the motion buffer setting, the installed VMD and any existing retention.
 * AddOrUpdateRecordingGroupsAsync sends each request as a create or an update, depending on
 * whether its id is already listed on the device. HasValidRecordingGroupsAsync rebuilds the same
 * requests and compares them field by field with what the device reports.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix.Recordings.RecordingGroups;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.ActionRules.Private.BufferDuration;
using CameraCompanion.Recordings.MotionDetection;

namespace CameraCompanion.Recordings.ActionRules.RecordingGroups.Private
{
    internal sealed class RecordingGroupService : IRecordingGroupService
    {
        private const int HoursPerDay = 24;
        /// <summary>
        /// Post-duration given to motion groups when the installed VMD is anything other than Vmd4.
        /// </summary>
        private const int LongPostBuffer = 30000;
        private readonly IRecordingGroupClientWrapper recordingGroupClientWrapper;
        private readonly IDefaultStreamProfileService defaultStreamProfileService;
        private readonly IDefaultMotionBuffersSetting defaultMotionBuffersSetting;
        private readonly IVmdService vmdService;

        public RecordingGroupService(
            IRecordingGroupClientWrapper recordingGroupClientWrapper,
            IDefaultStreamProfileService defaultStreamProfileService,
            IDefaultMotionBuffersSetting defaultMotionBuffersSetting,
            IVmdService vmdService)
        {
            this.recordingGroupClientWrapper = recordingGroupClientWrapper;
            this.defaultStreamProfileService = defaultStreamProfileService;
            this.defaultMotionBuffersSetting = defaultMotionBuffersSetting;
            this.vmdService = vmdService;
        }

        /// <summary>
        /// The device's groups are listed once, and that one snapshot decides create versus update
        /// for every request; a null listing is treated as empty, so all four groups are created.
        /// </summary>
        public async Task AddOrUpdateRecordingGroupsAsync(Device onDevice, Camera camera, int? retentionTimeInDays, CancellationToken ct)
        {
            Parameter.RequiresNotNull(onDevice);
            Parameter.RequiresNotNull(camera);

            using (Log.CreateDisposableContext())
            {
                var recordingGroups = await recordingGroupClientWrapper.ListRecordingGroupsAsync(onDevice, ct).ConfigureAwait(false)
                    ?? ImmutableList<RecordingGroup>.Empty;
                var vmd = await vmdService.GetInstalledVmdAsync(camera.Device, ct).ConfigureAwait(false);

                // Requests run concurrently, and the returned task completes only after all of
                // them finish; a failure in one surfaces only after the others have finished.
                await Task.WhenAll(
                    CreateRecordingGroupRequests(camera, retentionTimeInDays, recordingGroups, vmd)
                        .Select(r => AddOrUpdateRecordingGroupAsync(r, onDevice, recordingGroups, ct)));
            }
        }

        public async Task DeleteRecordingGroupsAsync(Device onDevice, Camera camera, CancellationToken ct)
        {
            Parameter.RequiresNotNull(onDevice);
            Parameter.RequiresNotNull(camera);

            using (Log.CreateDisposableContext())
            {
                // Deletes run one after another in id order, so a failing delete stops the ones
                // after it.
                foreach (var recordingGroupId in CreateRecordingGroupIds(camera))
                {
                    await recordingGroupClientWrapper.DeleteRecordingGroupAsync(onDevice, (string)recordingGroupId, ct);
                }
            }
        }

        /// <summary>
        /// Returns false on a null or empty list, or when the matching groups differ in count or in
        /// any compared field from the requests built now. Retention is passed as null, so each
        /// request reuses the existing group's own retention.
        /// </summary>
        public async Task<bool> HasValidRecordingGroupsAsync(Camera camera, IImmutableList<RecordingGroup> recordingGroups)
        {
            Parameter.RequiresNotNull(camera);

            if (recordingGroups == null)
            {
                return false;
            }

            var recordingGroupsToValidate = recordingGroups
                .Where(rg =>
                    RecordingGroupId.TryParse(rg.Id, out var rgId)
                    && rgId.IsIdForCamera(camera))
                .ToImmutableArray();

            if (IEnumerableExtensions.IsEmpty(recordingGroupsToValidate))
            {
                return false;
            }

            var installedVmd = await vmdService.GetInstalledVmdAsync(camera.Device, CancellationToken.None);
            var recordingGroupRequests = CreateRecordingGroupRequests(camera, null, recordingGroupsToValidate, installedVmd).ToList();

            // The device must hold exactly the four groups for this camera; with only three, 3 !=
            // 4 gives false.
            if (recordingGroupsToValidate.Length != recordingGroupRequests.Count)
            {
                return false;
            }

            foreach (var request in recordingGroupRequests)
            {
                var rg = recordingGroupsToValidate.FirstOrDefault(x => x.Id == request.Id);

                // Continuous requests carry null buffers, which match only a device value of 0; a
                // motion request's buffers come from the current setting and VMD, so changing
                // either makes the groups invalid.
                if (request == null
                    || !(rg.Description == request.Description
                    && rg.StreamOptions == request.StreamOptions
                    && rg.NiceName == request.NiceName
                    && rg.Postduration == (request.Postduration ?? 0)
                    && rg.Preduration == (request.Preduration ?? 0)
                    && rg.RetentionTime == request.RetentionTime))
                {
                    return false;
                }
            }

            return true;
        }

        private async Task AddOrUpdateRecordingGroupAsync(
            UpdateRecordingGroupRequest request,
            Device device,
            IImmutableList<RecordingGroup> existingRecordingGroups,
            CancellationToken ct)
        {
            // SingleOrDefault throws if the listing holds two groups with the same id.
            if (existingRecordingGroups.SingleOrDefault(x => x.Id == request.Id) == null)
            {
                var createRequest = new CreateRecordingGroupRequest(request.Description, request.NiceName, request.Preduration, request.Postduration, request.RetentionTime, request.StreamOptions, request.Id);
                // New groups are always created with the fixed storage argument "HDD_DISK";
                // updates pass no storage.
                await recordingGroupClientWrapper.CreateRecordingGroupAsync(device, createRequest, "HDD_DISK", ct);
            }
            else
            {
                await recordingGroupClientWrapper.UpdateRecordingGroupAsync(device, request, ct);
            }
        }

        /// <summary>
        /// Builds a query-style string. For serial "X1", profile "p" and video source index 0 it
        /// gives "device=X1&amp;streamprofile=p&amp;camera=1", because the camera number is the
        /// zero-based index plus one.
        /// </summary>
        private static string BuildStreamOptionsString(RecordingGroupId recordingGroupId, string streamProfileName)
        {
            var streamOptions = new StringBuilder();
            streamOptions.Append("device");
            streamOptions.Append('=');
            streamOptions.Append((string)recordingGroupId.SerialNumber);
            streamOptions.Append('&');
            streamOptions.Append("streamprofile");
            streamOptions.Append('=');
            streamOptions.Append(streamProfileName);
            streamOptions.Append('&');
            streamOptions.Append("camera");
            streamOptions.Append('=');
            streamOptions.Append(recordingGroupId.VideoSourceIndex + 1);

            return streamOptions.ToString();
        }

        private IImmutableList<UpdateRecordingGroupRequest> CreateRecordingGroupRequests(Camera camera, int? retentionTimeInDays, IImmutableList<RecordingGroup> existingRecordingGroups, InstalledVmd installedVmd)
        {
            return CreateRecordingGroupIds(camera)
                .Select(recordingGroupId => CreateRecordingGroupRequest(recordingGroupId, camera.Id, retentionTimeInDays, existingRecordingGroups, installedVmd))
                .ToImmutableArray();
        }

        /// <summary>
        /// Each enumeration builds the four ids again in the same order: high continuous, low
        /// continuous, high motion, low motion. Both the creation path and the validation path
        /// depend on there being exactly four.
        /// </summary>
        private static IEnumerable<RecordingGroupId> CreateRecordingGroupIds(Camera camera)
        {
            // High quality continuous
            yield return RecordingGroupId.Create(camera, StreamProfileQuality.High, RecordingMode.Continuous);

            // Low quality continuous
            yield return RecordingGroupId.Create(camera, StreamProfileQuality.Low, RecordingMode.Continuous);

            // High quality motion
            yield return RecordingGroupId.Create(camera, StreamProfileQuality.High, RecordingMode.Motion);

            // Low quality motion
            yield return RecordingGroupId.Create(camera, StreamProfileQuality.Low, RecordingMode.Motion);
        }

        private UpdateRecordingGroupRequest CreateRecordingGroupRequest(RecordingGroupId recordingGroupId, CameraId cameraId, int? retentionTimeInDays, IImmutableList<RecordingGroup> existingRecordingGroups, InstalledVmd installedVmd)
        {
            // Throws if two existing groups share the id, and yields null when the id is absent.
            var existingRecordingGroup = existingRecordingGroups.SingleOrDefault(rg => rg.Id == (string)recordingGroupId);

            // A given number of days wins, so 7 days gives 168 hours. Otherwise the existing
            // group's retention is kept, or 720 hours is used when there is none.
            var retentionTimeInHours = retentionTimeInDays.HasValue
                ? retentionTimeInDays.Value * HoursPerDay
                : existingRecordingGroup?.RetentionTime ?? 720;

            var streamProfileName = defaultStreamProfileService.GetDefaultProfileName(recordingGroupId.Quality, recordingGroupId.SerialNumber, recordingGroupId.VideoSourceIndex);
            var streamOptionsString = BuildStreamOptionsString(recordingGroupId, streamProfileName);
            int? preduration = null;
            int? postduration = null;

            // Continuous groups keep both buffers null.
            if (recordingGroupId.RecordingMode == RecordingMode.Motion)
            {
                preduration = defaultMotionBuffersSetting.Value.PreBuffer;
                // With Vmd4 installed, the configured post buffer is used, and LongPostBuffer is
                // used otherwise.
                postduration = HasXInternalEventDurationConfigured(installedVmd) ? defaultMotionBuffersSetting.Value.PostBuffer : LongPostBuffer;
            }

            // Arguments are id, description, nice name, pre-duration, post-duration, retention in
            // hours and stream options. The nice name puts the quality before the camera id, for
            // example "High" followed by the id.
            return new UpdateRecordingGroupRequest(
                (string)recordingGroupId,
                $"Recording group for {cameraId}",
                $"{recordingGroupId.Quality} {cameraId}",
                preduration,
                postduration,
                retentionTimeInHours,
                streamOptionsString);
        }

        /// <summary>
        /// True only for Vmd4, and false for any other value of InstalledVmd.
        /// </summary>
        private static bool HasXInternalEventDurationConfigured(InstalledVmd installedVmd)
        {
            return installedVmd == InstalledVmd.Vmd4;
        }
    }
}
