using System.Collections.Generic;
using System.Collections.Immutable;
using Telvonex.Vapix.ActionRules;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.ActionRules.RecordingGroups;

namespace CameraCompanion.Recordings.Schedules
{
    /// <summary>
    /// A recording as its action rule on a device holds it: what triggers it, where it records,
    /// whether it is on, with which stream profile, on which schedules and in which recording group.
    /// </summary>
    public class ScheduledRecordConfiguration
    {
        public ScheduledRecordConfiguration(
            RecordingType recordingType,
            string storageId,
            bool isEnabled,
            string streamProfileName,
            IEnumerable<string> activeScheduleIds,
            IEnumerable<EventDescription> conditionDescriptions,
            RecordingGroupId? recordingGroupId)
        {
            this.RecordingType = recordingType;
            this.StorageId = storageId;
            this.IsEnabled = isEnabled;
            this.StreamProfileName = streamProfileName;
            this.ActiveScheduleIds = activeScheduleIds?.ToImmutableList();
            this.ConditionDescriptions = conditionDescriptions?.ToImmutableList();
            this.RecordingGroupId = recordingGroupId;
        }

        public RecordingType RecordingType { get; }

        public string StorageId { get; }

        public bool IsEnabled { get; }

        public string StreamProfileName { get; }

        public IImmutableList<string> ActiveScheduleIds { get; }

        public IImmutableList<EventDescription> ConditionDescriptions { get; }

        public RecordingGroupId? RecordingGroupId { get; }

        /// <summary>
        /// The same recording on another storage.
        /// </summary>
        public ScheduledRecordConfiguration With(string storageId)
            => new ScheduledRecordConfiguration(RecordingType, storageId, IsEnabled, StreamProfileName,
                ActiveScheduleIds, ConditionDescriptions, RecordingGroupId);
    }
}
