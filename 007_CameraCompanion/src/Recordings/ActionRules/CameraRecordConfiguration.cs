/*
 * Holds one camera's recording setup as a value that cannot be changed after construction: the
 * device serial number, recording type, stream profile, storage id, enabled flag and weekly
 * schedules. It also holds optional active schedule ids, trigger condition descriptions, enabled
 * action rule names and a recording group. The constructor copies each incoming sequence into an
 * immutable array, so later changes to the caller's collections do not show up here.
 */
namespace CameraCompanion.Recordings.ActionRules
{
    using System.Collections.Generic;
    using System.Collections.Immutable;

    using Telvonex.Core.Contracts;
    using Telvonex.Vapix.ActionRules;

    using CameraCompanion.Media.StreamProfiles;
    using CameraCompanion.Recordings.ActionRules.RecordingGroups;
    using CameraCompanion.Recordings.Schedules;

    using global::Common;

    public class CameraRecordConfiguration
    {
        public CameraRecordConfiguration(
            SerialNumber serialNumber,
            RecordingType type,
            StreamProfile profile,
            string storageId,
            bool isEnabled,
            IEnumerable<WeeklySchedule> schedules,
            IEnumerable<string> activeScheduleIds = null,
            IEnumerable<EventDescription> conditionDescriptions = null,
            IEnumerable<string> enabledActionRuleNames = null,
            RecordingGroupId? recordingGroupId = null)
        {
            // Only the profile is checked here; every other argument is stored as given.
            Parameter.RequiresNotNull(profile);

            this.SerialNumber = serialNumber;
            this.RecordingType = type;
            this.StreamProfile = profile;
            this.StorageId = storageId;
            // A null sequence stays null rather than becoming an empty list, so readers of
            // Schedules, ActiveScheduleIds, EnabledActionRuleNames and ConditionDescriptions must
            // handle null.
            this.Schedules = schedules?.ToImmutableArray();
            this.ActiveScheduleIds = activeScheduleIds?.ToImmutableArray();
            this.IsEnabled = isEnabled;
            this.EnabledActionRuleNames = enabledActionRuleNames?.ToImmutableArray();
            // Null when the caller gave no recording group.
            this.RecordingGroupId = recordingGroupId;
            this.ConditionDescriptions = conditionDescriptions?.ToImmutableArray();
        }

        public SerialNumber SerialNumber { get; }

        public RecordingType RecordingType { get; }

        public StreamProfile StreamProfile { get; }

        public IImmutableList<WeeklySchedule> Schedules { get; }

        public IImmutableList<string> ActiveScheduleIds { get; }

        public bool IsEnabled { get; }

        public RecordingGroupId? RecordingGroupId { get; }

        public IImmutableList<EventDescription> ConditionDescriptions { get; }

        public string StorageId { get; }

        public IImmutableList<string> EnabledActionRuleNames { get; }
    }
}
