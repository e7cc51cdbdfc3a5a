/*
 * Builds recording ActionRule objects for a camera and rewrites existing rules to use another
 * stream profile. Creation takes the device's available condition topics and its supported action
 * template ids, alongside the recording type, disk, stream profile and enabled state.
 */
using System.Collections.Immutable;
using Telvonex.Vapix.ActionRules;
using Telvonex.Vapix.ActionRules.Events;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.ActionRules.RecordingGroups;

namespace CameraCompanion.Recordings.ActionRules
{
    public interface IRecordActionRuleBuilder
    {
        /// <summary>
        /// scheduleId, currentConditionDescriptions and recordingGroupId default to null, so
        /// callers that omit them pass no schedule, conditions or group.
        /// </summary>
        ActionRule CreateActionRule(
            Camera camera,
            IImmutableList<Topic> availableConditions,
            IImmutableList<string> supportedActionTemplates,
            RecordingType recordingType,
            string diskId,
            string streamProfileName,
            bool isEnabled,
            string scheduleId = null,
            IImmutableList<EventDescription> currentConditionDescriptions = null,
            RecordingGroupId? recordingGroupId = null);

        ActionRule UpdateActionRuleWithStreamProfile(Camera camera, ActionRule actionRule, string newStreamProfileName);

        /// <summary>
        /// This overload also sets new rule and action names and the enabled flag, while the
        /// shorter overload takes only the new profile name.
        /// </summary>
        ActionRule UpdateActionRuleWithStreamProfile(
            Camera camera,
            ActionRule actionRule,
            string newStreamProfileName,
            string newActionRuleName,
            string newActionName,
            bool isEnabled);
    }
}
