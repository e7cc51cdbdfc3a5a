/*
 * Builds new recording action rules for a camera and rewrites the action inside existing ones.
 * CreateActionRule picks an action from the device's supported templates: a recording group when a
 * group id is given, otherwise limited and then unlimited local storage. It adds storage-state
 * conditions plus a trigger condition that depends on the recording type, and gets the rule and
 * action names from the injected name builder. The update methods rebuild only the action and
 * return null for null rules or action types they do not handle. Local-storage actions carry a
 * query-style stream option string built from the camera serial, the profile name and a one-based
 * source index.
 */
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.ActionRules;
using Telvonex.Vapix.ActionRules.Actions;
using Telvonex.Vapix.ActionRules.Actions.V1;
using Telvonex.Vapix.ActionRules.Actions.V2;
using Telvonex.Vapix.ActionRules.Events;
using CameraCompanion.Cameras;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.ActionRules.Private.BufferDuration;
using CameraCompanion.Recordings.ActionRules.RecordingGroups;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Action = Telvonex.Vapix.ActionRules.Actions.Action;

namespace CameraCompanion.Recordings.ActionRules.Private
{
    internal class RecordActionRuleBuilder : IRecordActionRuleBuilder
    {
        private readonly IRecordActionRuleNameBuilder actionRuleNameBuilder;
        private readonly IRuleConditionExistService ruleConditionExistService;
        /// <summary>
        /// Maps a stream profile name to a quality; used only when rebuilding recording-group
        /// actions, which carry a quality instead of stream options.
        /// </summary>
        private readonly IDefaultStreamProfileService defaultStreamProfileService;
        /// <summary>
        /// Supplies the pre- and post-buffer sizes for new local-storage actions, keyed by
        /// recording type and disk.
        /// </summary>
        private readonly IDefaultBufferDurationResolver defaultBufferDurationResolver;

        public RecordActionRuleBuilder(
            IRecordActionRuleNameBuilder actionRuleNameBuilder,
            IRuleConditionExistService ruleConditionExistService,
            IDefaultStreamProfileService defaultStreamProfileService,
            IDefaultBufferDurationResolver defaultBufferDurationResolver)
        {
            this.actionRuleNameBuilder = actionRuleNameBuilder;
            this.ruleConditionExistService = ruleConditionExistService;
            this.defaultStreamProfileService = defaultStreamProfileService;
            this.defaultBufferDurationResolver = defaultBufferDurationResolver;
        }

        /// <summary>
        /// The mapping is deferred, so the rules are rebuilt on each enumeration. Null rules and
        /// rules with unhandled action types come out as null elements rather than being skipped,
        /// so callers must expect nulls in the result.
        /// </summary>
        public static IEnumerable<ActionRule> TryUpdateActionRulesWithStorage(IEnumerable<ActionRule> actionRules, string newStorageId)
        {
            return actionRules.Select(actionRule =>
            {
                return TryUpdateActionRuleWithStorage(actionRule, newStorageId);
            });
        }

        /// <summary>
        /// Checks the camera, the rule and the profile name, then keeps the rule's current name,
        /// action name and enabled flag, so only the stream profile changes.
        /// </summary>
        public ActionRule UpdateActionRuleWithStreamProfile(Camera camera, ActionRule actionRule, string newStreamProfileName)
        {
            var contract1 = Parameter.RequiresNotNull(camera);
            var contract2 = Parameter.RequiresNotNull(actionRule);
            var contract3 = Parameter.RequiresNotNullOrWhiteSpace(newStreamProfileName);
            return UpdateActionRuleWithStreamProfile(camera, actionRule, newStreamProfileName, actionRule.Name, actionRule.Action.Name, actionRule.IsEnabled);
        }

        /// <summary>
        /// Unlike the shorter overload, this one does not check its arguments. It returns null for
        /// a null rule or an action it cannot rebuild, and otherwise returns a copy with the new
        /// name, enabled flag and action.
        /// </summary>
        public ActionRule UpdateActionRuleWithStreamProfile(Camera camera, ActionRule actionRule, string newStreamProfileName,
            string newActionRuleName, string newActionName, bool isEnabled)
        {
            if (actionRule == null)
            {
                return null;
            }

            var updatedAction = CreateUpdatedAction(actionRule.Action);
            if (updatedAction == null)
            {
                return null;
            }

            return actionRule.With(name: newActionRuleName, isEnabled: isEnabled, action: updatedAction);

            // Local function that captures camera, newStreamProfileName and newActionName from the
            // enclosing call.
            Action CreateUpdatedAction(Action action)
            {
                switch (action)
                {
                    case RecordToLocalStorage recordAction:
                        // Only the name and stream options change; buffers, the
                        // run-as-long-as-active flag and the storage id are copied from the old
                        // action.
                        return new RecordToLocalStorage(newActionName, BuildStreamOptions(camera, newStreamProfileName), recordAction.PreBuffer, recordAction.PostBuffer, recordAction.IsRunningAsLongAsActive,  recordAction.StorageId);
                    case RecordToLocalStorageUnlimited recordUnlimitedAction:
                        return new RecordToLocalStorageUnlimited(newActionName, BuildStreamOptions(camera, newStreamProfileName), recordUnlimitedAction.PreBuffer, recordUnlimitedAction.PostBuffer, recordUnlimitedAction.StorageId);
                    // A group action has no stream options, so the new profile is expressed as a
                    // new group id built from the camera, the profile's quality and the old
                    // group's recording mode.
                    case RecordWithRecordingGroup recordGroupAction:
                    {
                        if (!RecordingGroupId.TryParse(recordGroupAction.RecordingGroupId, out var recordingGroupId))
                        {
                            Log.Warn($"Failed to parse recording group id {recordGroupAction.RecordingGroupId}");
                            // An unparsable group id makes the whole update return null instead of
                            // producing a rule with a broken group.
                            return null;
                        }
                        var streamProfileQuality = defaultStreamProfileService.GetStreamProfileQuality(newStreamProfileName);
                        return new RecordWithRecordingGroup(newActionName, RecordingGroupId.Create(camera, streamProfileQuality, recordingGroupId.RecordingMode));
                    }
                }

                // Any other action type, including a null action, matches no case and makes the
                // caller return null.
                return null;
            }
        }

        /// <summary>
        /// Returns null when the device supports none of the usable action templates. It may throw
        /// from the name or condition helpers for an unsupported recording type or when no storage
        /// event is available.
        /// </summary>
        public ActionRule CreateActionRule(Camera camera, IImmutableList<Topic> availableConditions, IImmutableList<string> supportedActionTemplates,
            RecordingType recordingType, string diskId, string streamProfileName, bool isEnabled, string scheduleId = null,
            IImmutableList<EventDescription> currentConditionDescriptions = null, RecordingGroupId? recordingGroupId = null)
        {
            var contract1 = Parameter.RequiresNotNull(diskId);
            var contract2 = Parameter.RequiresNotNull(streamProfileName);
            var action = CreateAction(camera, supportedActionTemplates, recordingType, diskId, streamProfileName, recordingGroupId);
            if (action == null)
            {
                return null;
            }

            var conditions = GetConditionDescriptions(camera, availableConditions, recordingType, diskId, currentConditionDescriptions);
            var name = GetActionRuleName(camera, recordingType);
            List<string> schedules = null;
            // Without a schedule id the rule gets a null schedule list rather than an empty one.
            if (scheduleId != null)
            {
                schedules = new List<string> { scheduleId };
            }

            return new ActionRule(name: name, isEnabled: isEnabled, action: action, conditionDescriptions: conditions, scheduleIds: schedules);
        }

        private Action CreateAction(Camera camera, IImmutableList<string> supportedActionTemplates, RecordingType recordingType, string diskId, string streamProfileName,  RecordingGroupId? recordingGroupId)
        {
            // A recording group id takes precedence over the storage templates, and the buffer
            // resolver is not consulted for group actions.
            if (recordingGroupId.HasValue)
            {
                // This path requires the device to offer the recording-group template.
                var contract = Parameter.Requires(supportedActionTemplates.Contains(RecordWithRecordingGroup.TemplateId), "Action templates must contain recording groups template.");
                return new RecordWithRecordingGroup(actionRuleNameBuilder.GetActionName(recordingType), recordingGroupId.Value);
            }

            int preBuffer;
            int postBuffer;
            (preBuffer, postBuffer) = defaultBufferDurationResolver.GetBufferSizes(recordingType, diskId);

            // The limited local-storage template is preferred over the unlimited one when both are
            // supported.
            if (supportedActionTemplates.Contains(RecordToLocalStorage.TemplateId))
            {
                // New actions always pass true for the run-as-long-as-active argument.
                return new RecordToLocalStorage(actionRuleNameBuilder.GetActionName(recordingType), BuildStreamOptions(camera, streamProfileName),
                    preBuffer, postBuffer, true, diskId);
            }

            if (supportedActionTemplates.Contains(RecordToLocalStorageUnlimited.TemplateId))
            {
                return new RecordToLocalStorageUnlimited(actionRuleNameBuilder.GetActionName(recordingType), BuildStreamOptions(camera, streamProfileName),
                    preBuffer, postBuffer, diskId);
            }

            Log.Error($"No supported templates for new Action");
            return null;
        }

        /// <summary>
        /// Storage conditions come first and the trigger event is inserted at index 0, so the
        /// trigger always leads the list. Continuous recording gets only the storage conditions.
        /// </summary>
        private IList<EventDescription> GetConditionDescriptions(Camera camera, IImmutableList<Topic> availableConditions,
            RecordingType recordingType, string diskId, IImmutableList<EventDescription> currentConditionDescriptions)
        {
            // Runs before the switch, so it can throw even for a custom trigger whose conditions
            // would replace its result.
            var conditions = CreateStorageConditions(diskId, availableConditions);
            switch (recordingType)
            {
                case RecordingType.PirMotion:
                    conditions.Insert(0, RuleConditionApi.PirMotionDetectionEvent());
                    break;

                case RecordingType.Vmd:
                    // The universal motion event is chosen when any topic at any depth is named
                    // UniversalMotionDetection; otherwise the source-index based motion event is
                    // used.
                    if (availableConditions.Any(IsSupportingVmdUniversal))
                    {
                        conditions.Insert(0, RuleConditionApi.VideoMotionDetectionUniversalEvent(camera.SerialNumber, camera.VideoSourceIndex));
                    }
                    else
                    {
                        conditions.Insert(0, RuleConditionApi.VideoMotionDetection4Event(camera.VideoSourceIndex));
                    }
                    break;

                case RecordingType.CustomTrigger:
                    // A non-empty current list replaces the storage conditions entirely. A null or
                    // empty list keeps the storage conditions without any trigger event.
                    if (currentConditionDescriptions != null && currentConditionDescriptions.Any())
                    {
                        conditions = currentConditionDescriptions.ToList();
                    }

                    break;
            }
            return conditions;
        }

        private string GetActionRuleName(Camera camera, RecordingType recordingType)
        {
            if (recordingType == RecordingType.Continuous)
            {
                return actionRuleNameBuilder.GetContinuousActionRuleName(camera);
            }

            if (recordingType.IsMotionOrCustomType())
            {
                return actionRuleNameBuilder.GetMotionActionRuleName(camera);
            }

            // Any type that is neither continuous nor motion or custom has no rule name and is
            // rejected.
            throw new InvalidEnumArgumentException(nameof(recordingType), (int)recordingType, typeof(RecordingType));
        }

        /// <summary>
        /// When storage disruption is supported, or universal motion detection is present, a single
        /// disruption condition (with false) covers storage state. Otherwise it adds one condition
        /// for each supported event: available set to true, locked and full set to false.
        /// </summary>
        private IList<EventDescription> CreateStorageConditions(string diskId, IImmutableList<Topic> availableConditions)
        {
            var supportsStorageDisruption = ruleConditionExistService.SupportsStorageDisruptionEvent(availableConditions);
            if (supportsStorageDisruption || availableConditions.Any(IsSupportingVmdUniversal))
            {
                return new List<EventDescription>
                {
                     RuleConditionApi.StorageDisruptionEvent(diskId, false)
                };
            }

            var storageConditions = new List<EventDescription>();
            if (ruleConditionExistService.SupportsStorageAvailableEvent(availableConditions))
            {
                storageConditions.Add(RuleConditionApi.StorageAvailableEvent(diskId, true));
            }

            if (ruleConditionExistService.SupportsStorageLockedEvent(availableConditions))
            {
                storageConditions.Add(RuleConditionApi.StorageLockedEvent(diskId, false));
            }

            if (ruleConditionExistService.SupportsStorageFullEvent(availableConditions))
            {
                storageConditions.Add(RuleConditionApi.StorageFullEvent(diskId, false));
            }

            if (!storageConditions.Any())
            {
                // A rule with no storage condition is not built; this throws instead.
                throw new VapixProtocolException("No appropriate storage events to trigger on.");
            }
            return storageConditions;
        }

        /// <summary>
        /// Depth-first search over the topic tree that stops at the first topic named
        /// UniversalMotionDetection.
        /// </summary>
        private static bool IsSupportingVmdUniversal(Topic topic)
        {
            if (topic.Name.Equals("UniversalMotionDetection", StringComparison.Ordinal))
            {
                return true;
            }

            return topic.Subtopics.Any(IsSupportingVmdUniversal);
        }

        /// <summary>
        /// For serial S, profile P and video source index 0 the result is
        /// "device=S&amp;streamprofile=P&amp;camera=1". The camera value is the zero-based source
        /// index plus one.
        /// </summary>
        private static string BuildStreamOptions(Camera camera, string streamProfileName)
        {
            var streamOptions = new StringBuilder();
            streamOptions.Append("device=" + camera.SerialNumber);
            streamOptions.Append('&');
            streamOptions.Append("streamprofile=" + streamProfileName);
            streamOptions.Append('&');
            streamOptions.Append("camera=");
            streamOptions.Append(camera.VideoSourceIndex + 1);
            return streamOptions.ToString();
        }

        /// <summary>
        /// Keeps every field of a local-storage action except the storage id. Recording-group
        /// actions are returned unchanged because they hold no storage id. Null rules and other
        /// action types give null.
        /// </summary>
        private static ActionRule TryUpdateActionRuleWithStorage(ActionRule actionRule, string newStorageId)
        {
            if (actionRule == null)
            {
                return null;
            }

            if (actionRule.Action is RecordToLocalStorage recordAction)
            {
                var updatedAction = new RecordToLocalStorage(recordAction.Name, recordAction.StreamOptions, recordAction.PreBuffer,
                    recordAction.PostBuffer, recordAction.IsRunningAsLongAsActive, newStorageId);
                return actionRule.With(action: updatedAction);
            }

            if (actionRule.Action is RecordToLocalStorageUnlimited recordUnlimitedAction)
            {
                var updatedAction = new RecordToLocalStorageUnlimited(recordUnlimitedAction.Name, recordUnlimitedAction.StreamOptions,
                    recordUnlimitedAction.PreBuffer, recordUnlimitedAction.PostBuffer, newStorageId);
                return actionRule.With(action: updatedAction);
            }

            if (actionRule.Action is RecordWithRecordingGroup)
            {
                return actionRule;
            }
            return null;
        }
    }
}
