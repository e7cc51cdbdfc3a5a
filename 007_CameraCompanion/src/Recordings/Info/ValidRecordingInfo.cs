/*
 * Carries one camera's full recording setup behind IRecordingInfo: the stream profile, the device
 * action rules, the schedules that exist and the ones in use, the mode, the type and an optional
 * recording group. All values are fixed in the constructor, which checks its preconditions before
 * it stores anything, and every property is get-only.
 */
namespace CameraCompanion.Recordings.Info
{
    using CameraCompanion.Cameras;
    using CameraCompanion.Media.StreamProfiles;
    using CameraCompanion.Recordings.ActionRules;
    using System.Collections.Immutable;
    using CameraCompanion.Recordings.Schedules;
    using Telvonex.Core.Contracts;
    using CameraCompanion.Recordings.ActionRules.RecordingGroups;

    public sealed class ValidRecordingInfo : IRecordingInfo
    {
        public ValidRecordingInfo(
            CameraId cameraId,
            StreamProfile streamProfile,
            DeviceActionRules deviceActionRules,
            IImmutableList<WeeklySchedule> availableSchedules,
            IImmutableList<WeeklySchedule> activeSchedules,
            RecordingMode recordingMode,
            RecordingType recordingType,
            RecordingGroupId? recordingGroupId)
        {
            // Only the profile and the rules are null-checked; the two schedule lists, the camera
            // id and the nullable group id are stored as given.
            streamProfile.RequiresNotNull();
            deviceActionRules.RequiresNotNull();
            // A mode or type of Unknown fails these preconditions, so callers must resolve both to
            // a concrete value first.
            Parameter.Requires(recordingMode != RecordingMode.Unknown);
            Parameter.Requires(recordingType != RecordingType.Unknown);
            this.CameraId = cameraId;
            this.StreamProfile = streamProfile;
            this.DeviceActionRules = deviceActionRules;
            this.AvailableSchedules = availableSchedules;
            this.ActiveSchedules = activeSchedules;
            this.RecordingMode = recordingMode;
            this.RecordingType = recordingType;
            this.RecordingGroupId = recordingGroupId;
        }

        public CameraId CameraId { get; }

        public RecordingType RecordingType { get; }
         
        public StreamProfile StreamProfile { get; }

        public DeviceActionRules DeviceActionRules { get; }

        public IImmutableList<WeeklySchedule> AvailableSchedules { get; }

        public IImmutableList<WeeklySchedule> ActiveSchedules { get; }

        public RecordingMode RecordingMode { get; }

        public RecordingGroupId? RecordingGroupId { get; }
    }
}
