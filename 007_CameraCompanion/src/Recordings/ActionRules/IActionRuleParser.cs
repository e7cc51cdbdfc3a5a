/*
 * Reads settings back out of ActionRule objects: schedule configurations for continuous and motion
 * recording, the stream profile name, the storage id, the recording group id and the motion
 * recording type.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Telvonex.Vapix.ActionRules;
using Common;
using CameraCompanion.Recordings.ActionRules.Private;
using CameraCompanion.Recordings.ActionRules.RecordingGroups;
using CameraCompanion.Recordings.Schedules;

namespace CameraCompanion.Recordings.ActionRules
{
    public interface IActionRuleParser
    {
        /// <summary>
        /// Takes the device serial as a plain string, while ParseMotionActionRule takes a
        /// SerialNumber.
        /// </summary>
        ScheduledRecordConfiguration ParseContinuousActionRule(
            IEnumerable<ActionRule> actionRules,
            string deviceSerialNumber,
            uint videoSourceIndex);

        ScheduledRecordConfiguration ParseMotionActionRule(
            IEnumerable<ActionRule> actionRules,
            SerialNumber serialNumber,
            uint videoSourceIndex);

        string ParseActionRuleStreamProfileName(ActionRule actionRule);

        string ParseActionRuleStorageId(IImmutableList<ActionRule> actionRules);

        RecordingType GetMotionRecordingType(IImmutableList<ActionRule> recordingActionRules);

        /// <summary>
        /// Returns a nullable RecordingGroupId, so callers must handle the case where none is
        /// parsed.
        /// </summary>
        RecordingGroupId? ParseRecordingGroupId(ActionRule actionRule);
    }
}
