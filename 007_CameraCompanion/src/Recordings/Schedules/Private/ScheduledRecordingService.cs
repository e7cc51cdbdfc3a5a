/*
 * Translates between device action rules and scheduled recording configurations for one camera
 * video source. Reading asks the parser for a continuous and a motion configuration and returns
 * whichever exist. Writing fetches the device's supported action templates and event topics and
 * builds one action rule per active schedule id, or a single rule without a schedule when there
 * are none. It then stores those rules through the action rule service. Finally it asks the same
 * service to refresh optimized rules, handing over the storage id only when storage changed.
 */
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.ActionRules;
using Telvonex.Vapix.ActionRules.Events;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ActionRules;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.ActionRules.RecordingGroups;
using CameraCompanion.Wrappers.Vapix.ActionRules;
using Common;
using RecordingType = CameraCompanion.Recordings.ActionRules.RecordingType;

namespace CameraCompanion.Recordings.Schedules.Private
{
    internal class ScheduledRecordingService : IScheduledRecordingService
    {
        private readonly IRecordActionRuleBuilder actionRuleBuilder;
        private readonly IActionRuleParser actionRuleParser;
        private readonly IActionRuleService actionRuleService;
        private readonly IActionRuleClientWrapper actionRuleClientWrapper;

        public ScheduledRecordingService(
            IRecordActionRuleBuilder actionRuleBuilder,
            IActionRuleParser actionRuleParser,
            IActionRuleService actionRuleService,
            IActionRuleClientWrapper actionRuleClientWrapper)
        {
            this.actionRuleBuilder = actionRuleBuilder;
            this.actionRuleParser = actionRuleParser;
            this.actionRuleService = actionRuleService;
            this.actionRuleClientWrapper = actionRuleClientWrapper;
        }

        /// <summary>
        /// The result has zero, one or two entries, with continuous before motion; a null from the
        /// parser means that kind is not configured and is left out.
        /// </summary>
        public IImmutableList<ScheduledRecordConfiguration> ParseToRecordConfigurations(
            SerialNumber deviceSerialNumber,
            IImmutableList<ActionRule> actionRules,
            uint videoSourceIndex)
        {
            // Only the rule list is checked; the serial number is passed to the parser unchecked.
            Parameter.RequiresNotNull(actionRules, nameof(actionRules));
            var builder = ImmutableArray.CreateBuilder<ScheduledRecordConfiguration>();

            var continuousRecordConfiguration = actionRuleParser.ParseContinuousActionRule(
                actionRules,
                deviceSerialNumber,
                videoSourceIndex);

            if (continuousRecordConfiguration != null)
            {
                builder.Add(continuousRecordConfiguration);
            }

            var motionRecordConfiguration = actionRuleParser.ParseMotionActionRule(
                actionRules,
                deviceSerialNumber,
                videoSourceIndex);

            if (motionRecordConfiguration != null)
            {
                builder.Add(motionRecordConfiguration);
            }

            return builder.ToImmutable();
        }

        public async Task SetRecordConfigurationAsync(
            Device onDevice,
            Camera camera,
            ScheduledRecordConfiguration scheduledRecordConfiguration,
            bool isStorageUpdated,
            CancellationToken ct)
        {
            // The main rules are written first, so the optimized-rule update sees the new
            // configuration.
            await UpdateRecordConfigurationAsync(onDevice, camera, scheduledRecordConfiguration, ct);
            // A null storage id is passed when storage was not changed, and the storage id itself
            // when it was.
            await actionRuleService.UpdateOptimizedActionRulesIfPresentAsync(onDevice, camera, ct, isStorageUpdated ? scheduledRecordConfiguration.StorageId : null);
        }

        private async Task UpdateRecordConfigurationAsync(
            Device onDevice, 
            Camera camera, 
            ScheduledRecordConfiguration scheduledRecordConfiguration,
            CancellationToken ct)
        {
            // The template ids and event topics are read from the device on every update, one
            // after the other, before any rule is built.
            var actionRuleTemplates = await actionRuleService.GetActionRuleTemplateIdsAsync(onDevice, ct); 
            IImmutableList<Topic> eventDescriptions = await actionRuleClientWrapper.GetEventDescriptionsAsync(onDevice, ct);
            var streamProfileName = scheduledRecordConfiguration.StreamProfileName;

            var actionRules = CreateActionRules(
                camera,
                eventDescriptions,
                actionRuleTemplates,
                scheduledRecordConfiguration.RecordingType,
                scheduledRecordConfiguration.ActiveScheduleIds,
                scheduledRecordConfiguration.StorageId,
                streamProfileName,
                scheduledRecordConfiguration.IsEnabled,
                scheduledRecordConfiguration.ConditionDescriptions,
                scheduledRecordConfiguration.RecordingGroupId);

            await actionRuleService.UpdateActionRulesAsync(onDevice, actionRules, ct);
        }

        private IImmutableList<ActionRule> CreateActionRules(
            Camera camera,
            IImmutableList<Topic> availableConditions,
            IImmutableList<string> supportedActionTemplates,
            RecordingType recordingType,
            IImmutableList<string> scheduleIds,
            string storageId,
            string streamProfileName,
            bool isEnabled,
            IImmutableList<EventDescription> currentConditionDescriptions = null,
            RecordingGroupId? recordingGroupId = null)
        {
            // A null schedule list is treated like an empty one. Each id produces one rule with
            // identical settings except for the schedule, so ["a","b"] gives two rules.
            var builder = (scheduleIds != null)
                ? scheduleIds.Select(scheduleId => this.actionRuleBuilder.CreateActionRule(camera, 
                        availableConditions, 
                        supportedActionTemplates, 
                        recordingType, 
                        storageId, 
                        streamProfileName, 
                        isEnabled, 
                        scheduleId, 
                        currentConditionDescriptions,
                        recordingGroupId))
                    .ToImmutableArray()
                : ImmutableArray<ActionRule>.Empty;

            // With no schedule ids the builder is called once without a schedule id, so at least
            // one rule is always returned; [] gives a single unscheduled rule.
            return builder.Any()
                ? builder
                : ImmutableArray.Create(this.actionRuleBuilder.CreateActionRule(camera, 
                    availableConditions, 
                    supportedActionTemplates, 
                    recordingType, 
                    storageId, 
                    streamProfileName, 
                    isEnabled, 
                    currentConditionDescriptions: currentConditionDescriptions, 
                    recordingGroupId: recordingGroupId));
        }
    }
}
