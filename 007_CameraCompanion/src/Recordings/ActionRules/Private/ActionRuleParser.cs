/*
 * Turns the action rules read from a camera into a ScheduledRecordConfiguration for one device and
 * video source. The continuous and motion entry points each ask the name builder for the expected
 * rule name. They keep only the rules whose name matches it ignoring case, and return null when
 * none match. The kept rules then feed separate extractors for storage id, enabled flag, stream
 * profile, schedule ids and recording group id, each reading the rules' actions or properties on
 * its own. The stream profile lookup consults the default stream profile service when a rule
 * records through a recording group.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Telvonex.Core.Logging;
using Telvonex.Vapix.ActionRules;
using Telvonex.Vapix.ActionRules.Actions;
using Telvonex.Vapix.ActionRules.Actions.V1;
using Telvonex.Vapix.ActionRules.Actions.V2;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.ActionRules.RecordingGroups;
using CameraCompanion.Recordings.Schedules;
using Common;

namespace CameraCompanion.Recordings.ActionRules.Private
{
    internal sealed class ActionRuleParser : IActionRuleParser
    {
        private readonly IRecordActionRuleNameBuilder actionRuleNameBuilder;
        private readonly IDefaultStreamProfileService defaultStreamProfileService;

        public ActionRuleParser(IRecordActionRuleNameBuilder actionRuleNameBuilder,
            IDefaultStreamProfileService defaultStreamProfileService)
        {
            this.actionRuleNameBuilder = actionRuleNameBuilder;
            this.defaultStreamProfileService = defaultStreamProfileService;
        }

        public ScheduledRecordConfiguration ParseContinuousActionRule(IEnumerable<ActionRule> actionRules,
            string deviceSerialNumber, uint videoSourceIndex)
        {
            // The serial number arrives here as a string and is converted, whereas the motion path
            // receives a SerialNumber directly.
            var actionRuleName = actionRuleNameBuilder.GetContinuousActionRuleName((SerialNumber)deviceSerialNumber,
                videoSourceIndex);
            var recordingActionRules = actionRules
                .Where(rule => actionRuleName.Equals(rule.Name, StringComparison.OrdinalIgnoreCase))
                .ToImmutableArray();

            if (((IEnumerable<ActionRule>)recordingActionRules).IsEmpty())
            {
                return null;
            }

            return new ScheduledRecordConfiguration(
                RecordingType.Continuous,
                ParseActionRuleStorageId(recordingActionRules),
                ParseActionRuleIsEnabled(recordingActionRules),
                ParseActionRuleStreamProfileName(recordingActionRules),
                ParseActionRuleSchedules(recordingActionRules),
                null,
                ParseRecordingGroupId(recordingActionRules));
        }

        public ScheduledRecordConfiguration ParseMotionActionRule(IEnumerable<ActionRule> actionRules,
            SerialNumber serialNumber, uint videoSourceIndex)
        {
            var actionRuleName = actionRuleNameBuilder.GetMotionActionRuleName(serialNumber, videoSourceIndex);
            var recordingActionRules = actionRules
                .Where(rule => actionRuleName.Equals(rule.Name, StringComparison.OrdinalIgnoreCase))
                .ToImmutableArray();

            if (recordingActionRules.IsEmpty)
            {
                return null;
            }

            // The recording type looks at conditions across all matching rules, while the stored
            // condition descriptions come only from the first matching rule.
            var recordingType = GetMotionRecordingType(recordingActionRules);
            var conditionDescriptions = recordingActionRules.First().ConditionDescriptions;

            return new ScheduledRecordConfiguration(
                recordingType,
                ParseActionRuleStorageId(recordingActionRules),
                ParseActionRuleIsEnabled(recordingActionRules),
                ParseActionRuleStreamProfileName(recordingActionRules),
                ParseActionRuleSchedules(recordingActionRules),
                conditionDescriptions,
                ParseRecordingGroupId(recordingActionRules));
        }

        /// <summary>
        /// Wraps the single rule in a one-element array so it goes through the same lookup as the
        /// multi-rule path.
        /// </summary>
        public string ParseActionRuleStreamProfileName(ActionRule actionRule)
            => ParseActionRuleStreamProfileName(ImmutableArray.Create(actionRule));

        /// <summary>
        /// Collects storage ids in a fixed priority and returns the first, or null when no rule has
        /// any of these actions. Every RecordToLocalStorage action comes first, then
        /// RecordToLocalStorageUnlimited. Recording-group actions come last; they carry no storage
        /// id and map to a fixed literal. For example, one unlimited action with id A plus one
        /// plain action with id B gives B.
        /// </summary>
        public string ParseActionRuleStorageId(IImmutableList<ActionRule> actionRules)
        {
            var recordingToLocalStorageActions = actionRules
                .Select(actionRule => actionRule.Action)
                .OfType<RecordToLocalStorage>()
                .Select(action => action.StorageId);

            var recordingToLocalStorageUnlimitedActions = actionRules
                .Select(actionRule => actionRule.Action)
                .OfType<RecordToLocalStorageUnlimited>()
                .Select(action => action.StorageId);

            var recordingWithGroupActions = actionRules
                .Select(actionRule => actionRule.Action)
                .OfType<RecordWithRecordingGroup>()
                .Select(action => "HDD_DISK");

            return recordingToLocalStorageActions
                .Concat(recordingToLocalStorageUnlimitedActions)
                .Concat(recordingWithGroupActions)
                .FirstOrDefault();
        }

        /// <summary>
        /// Video motion detection conditions take precedence over PIR, so a rule set with both is
        /// reported as Vmd. Rules with neither kind, including rules with no conditions at all,
        /// fall back to CustomTrigger.
        /// </summary>
        public RecordingType GetMotionRecordingType(IImmutableList<ActionRule> recordingActionRules)
        {
            if (HasVideoMotionDetectionUniversalConditionDescription(recordingActionRules) ||
                HasVideoMotionDetection4ConditionDescription(recordingActionRules))
            {
                return RecordingType.Vmd;
            }

            if (HasPirConditionDescription(recordingActionRules))
            {
                return RecordingType.PirMotion;
            }

            return RecordingType.CustomTrigger;
        }

        public RecordingGroupId? ParseRecordingGroupId(ActionRule actionRule)
            => ParseRecordingGroupId(ImmutableArray.Create(actionRule));

        /// <summary>
        /// These helpers flatten the conditions of all rules, so a match in any single rule is
        /// enough.
        /// </summary>
        private static bool HasVideoMotionDetection4ConditionDescription(
            IImmutableList<ActionRule> recordingActionRules) => recordingActionRules
                .SelectMany(actionRule => actionRule.ConditionDescriptions)
                .Any(RuleConditionApi.IsVideoMotionDetection4);

        private static bool HasVideoMotionDetectionUniversalConditionDescription(
            IImmutableList<ActionRule> recordingActionRules) => recordingActionRules
                .SelectMany(actionRule => actionRule.ConditionDescriptions)
                .Any(RuleConditionApi.IsVideoMotionDetectionUniversal);

        private static bool HasPirConditionDescription(IImmutableList<ActionRule> recordingActionRules)
            => recordingActionRules
                .SelectMany(actionRule => actionRule.ConditionDescriptions)
                .Any(RuleConditionApi.IsPirMotionDetection);

        /// <summary>
        /// Yields one schedule id per rule, the first of its ScheduleIds, and skips rules without
        /// schedules; rules with schedules [s1, s2], [] and [s3] give [s1, s3].
        /// </summary>
        private static IImmutableList<string> ParseActionRuleSchedules(
            IImmutableList<ActionRule> actionRules) =>
            actionRules
                .Where(actionRule => actionRule.ScheduleIds.Any())
                .Select(actionRule => actionRule.ScheduleIds.FirstOrDefault())
                .ToImmutableArray();

        /// <summary>
        /// Only the first rule's flag counts; an empty list yields false, the default for bool.
        /// </summary>
        private static bool ParseActionRuleIsEnabled(IImmutableList<ActionRule> actionRules) => actionRules
            .Select(actionRule => actionRule.IsEnabled).FirstOrDefault();

        /// <summary>
        /// Looks first for a streamprofile parameter in the stream options of the three
        /// local-storage action kinds. Only after that does it try a recording group whose id can
        /// be parsed.
        /// </summary>
        private string ParseActionRuleStreamProfileName(IImmutableList<ActionRule> actionRules)
        {
            var recordingToLocalStorageActionStreamOptions = actionRules
                    .Select(actionRule => actionRule.Action)
                    .OfType<RecordToLocalStorage>()
                    .Select(action => action.StreamOptions);

            var recordingToLocalStorageUnlimitedActionStreamOptions = actionRules
                .Select(actionRule => actionRule.Action)
                .OfType<RecordToLocalStorageUnlimited>()
                .Select(action => action.StreamOptions)
                .ToImmutableArray();

            var recordingToLocalStorageFixedActionStreamOptions = actionRules
                .Select(actionRule => actionRule.Action)
                .OfType<RecordToLocalStorageFixed>()
                .Select(action => action.StreamOptions);

            // The substring check is only a cheap filter; the exact parameter is matched below, so
            // an option that mentions streamprofile elsewhere yields nothing.
            var streamProfileOption = recordingToLocalStorageActionStreamOptions
                .Concat(recordingToLocalStorageUnlimitedActionStreamOptions)
                .Concat(recordingToLocalStorageFixedActionStreamOptions)
                .Where(options => options?.Contains("streamprofile") == true);

            foreach (var option in streamProfileOption)
            {
                foreach (var optionParameter in option.Split('&'))
                {
                    if (optionParameter.StartsWith("streamprofile=", StringComparison.Ordinal))
                    {
                        // Takes the text after the last '=', so options
                        // "fps=15&streamprofile=Quality" give "Quality".
                        return optionParameter.Split('=').Last();
                    }
                }
            }

            var recordingGroupDescriptors = actionRules
                .Select(actionRule => actionRule.Action)
                .OfType<RecordWithRecordingGroup>()
                .Select(action => action.RecordingGroupId);

            foreach (var recordingGroupDescriptor in recordingGroupDescriptors)
            {
                // The first group id that parses decides the profile through the default profile
                // service, using its quality, serial number and video source. Ids that fail to
                // parse are logged and the next one is tried.
                if (RecordingGroupId.TryParse(recordingGroupDescriptor, out var id))
                {
                    return defaultStreamProfileService.GetDefaultProfileName(
                        id.Quality,
                        id.SerialNumber,
                        id.VideoSourceIndex);
                }
                Log.Warn($"Unable to parse recording group with id {recordingGroupDescriptor}.");
            }

            return recordingToLocalStorageUnlimitedActionStreamOptions.FirstOrDefault();
        }

        /// <summary>
        /// Uses only the first recording-group action's id, and returns null when it does not
        /// parse.
        /// </summary>
        private static RecordingGroupId? ParseRecordingGroupId(IImmutableList<ActionRule> recordingActionRules)
        {
            var success = RecordingGroupId.TryParse(recordingActionRules
                .Select(actionRule => actionRule.Action)
                .OfType<RecordWithRecordingGroup>()
                .Select(action => action.RecordingGroupId)
                .FirstOrDefault(), out var id);

            if (success)
            {
                return id;
            }

            return null;
        }
    }
}
