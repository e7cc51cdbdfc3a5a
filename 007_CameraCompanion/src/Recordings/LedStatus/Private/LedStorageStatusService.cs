/*
 * Keeps a device's status LED tied to the storage disk it records to, by managing LED action rules
 * on the camera. AddOrUpdateStatusAsync drives the work in a fixed order. It first lists the
 * device's action rules and removes LED rules that no recording rule's disk id matches, plus the
 * existing LED rule for the requested disk. It then builds and adds a new rule that fires the LED
 * action when that disk is disrupted or unavailable. Rule names follow a fixed pattern of serial
 * and disk id, and removal depends on that pattern.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Vapix;
using Telvonex.Vapix.ActionRules;
using Telvonex.Vapix.ActionRules.Actions;
using Telvonex.Vapix.ActionRules.Events;
using CameraCompanion.Common.Delay;
using CameraCompanion.Devices;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.SetupWizard.InstallCameras;
using CameraCompanion.Wrappers.Vapix.ActionRules;
using Common;
using Common.Extensions;
using Common.Telemetry;

using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

using Action = Telvonex.Vapix.ActionRules.Actions.Action;
using V1 = Telvonex.Vapix.ActionRules.Actions.V1;
using V2 = Telvonex.Vapix.ActionRules.Actions.V2;


namespace CameraCompanion.Recordings.LedStatus.Private
{
    internal class LedStorageStatusService : ILedStorageStatusService
    {
        /// <summary>
        /// Pause before the single retry in AddLedActionRuleAsync when the first add fails with a
        /// protocol exception.
        /// </summary>
        private static readonly TimeSpan RetryDelay = TimeSpan.FromSeconds(25);

        private readonly IActionRuleClientWrapper actionRuleClientWrapper;
        private readonly IActionRuleFilterer actionRuleFilterer;
        private readonly IRuleConditionExistService ruleConditionService;
        private readonly IDelayService delayService;

        public LedStorageStatusService(
            IActionRuleClientWrapper actionRuleClientWrapper,
            IActionRuleFilterer actionRuleFilterer,
            IRuleConditionExistService ruleConditionService,
            IDelayService delayService)
        {
            this.actionRuleClientWrapper = actionRuleClientWrapper;
            this.actionRuleFilterer = actionRuleFilterer;
            this.ruleConditionService = ruleConditionService;
            this.delayService = delayService;
        }

        public bool IsLedStatusSupported(Device device, IImmutableList<string> actionTemplateIds)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(actionTemplateIds, nameof(actionTemplateIds));

            // Support depends only on whether the template list holds the V1 or the V2 LED
            // template; the device argument is only null-checked.
            return GetLedAction(actionTemplateIds) != null;
        }

        public async Task<bool> AddOrUpdateStatusAsync(Device device, string diskId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNullOrWhiteSpace(diskId, nameof(diskId));

            try
            {
                // Removal must run first: it deletes the old rule with the same name, so the rule
                // added next does not sit beside a duplicate.
                await RemoveLedActionRulesAsync(device, diskId, ct);
                await AddLedActionRuleAsync(device, diskId, ct);
                Log.Info("Status indication updated on camera {0}", device);
                return true;
            }
            catch (VapixException e)
            {
                // Only VapixException is caught here, and it is turned into telemetry, a warning
                // and a false result; any other exception propagates to the caller.
                Track.Event(TelemetryCategory.ProductAnalytics, TelemetryLabel.DeviceInfoNotAvailable);
                Log.Warn($"Failed to add or update LED action rule on device {device} Error: {e}");
            }

            return false;
        }

        private async Task RemoveLedActionRulesAsync(Device device, string diskId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNullOrWhiteSpace(diskId, nameof(diskId));

            var actionRules = await actionRuleClientWrapper.ListActionRulesAsync(device, ct);
            var allRecordingActions = actionRuleFilterer
                .FilterOnRecordingActionRules(actionRules, device.SerialNumber)
                .Select(actionRule => actionRule.Action)
                .ToList();

            // Collects the storage ids of the three local-storage recording action kinds; the
            // sequence is lazy and is re-enumerated for each LED rule checked below.
            var idsOfUsedDisks = GetUsedDiskIds(allRecordingActions);
            var deviceLedActionRules = actionRuleFilterer.FilterOnLedActionRules(actionRules, device.SerialNumber);

            // Matching is by substring of the rule name: with recording on "SD_DISK",
            // "ACC_LED_ABC123_SD_DISK" is kept and "ACC_LED_ABC123_NAS" is unused. If no recording
            // rules exist, no id matches and every LED rule of the device counts as unused.
            var unusedLedRules = deviceLedActionRules.Where(actionRule => !idsOfUsedDisks.Any(id => actionRule.Name.Contains(id)));
            // Exact ordinal match on the name this service would give the new rule, so the
            // requested disk's rule is replaced even while it is still in use.
            var sameDiskLedRule =
                deviceLedActionRules.Where(r => GetLedActionRuleName(device.SerialNumber, diskId).Equals(r.Name, StringComparison.Ordinal));
            var actionRulesToRemove = unusedLedRules
                .Concat(sameDiskLedRule)
                .DistinctBy(r => r.Id);

            foreach (var actionRule in actionRulesToRemove)
            {
                Log.Info($"Removing action rule with id {actionRule.Id} and name {actionRule.Name} on {device}");
                await actionRuleClientWrapper.RemoveActionRuleAsync(device, actionRule, ct);
            }
        }

        private async Task AddLedActionRuleAsync(Device device, string diskId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNullOrWhiteSpace(diskId, nameof(diskId));

            var templateIds = await actionRuleClientWrapper.GetActionTemplateIdsAsync(device, ct);
            // When neither LED template exists this is null and the method returns without adding,
            // yet AddOrUpdateStatusAsync still reports true because the stale rules were removed.
            var ledAction = GetLedAction(templateIds);

            if (!IsLedStatusSupported(device, templateIds))
            {
                return;
            }

            var eventDescriptions = await actionRuleClientWrapper.GetEventDescriptionsAsync(device, ct);
            var actionRule = CreateDiskNotAvailableRule(device.SerialNumber, diskId, ledAction, eventDescriptions);
            // A null rule means the device offers neither known storage event, so nothing is added
            // and no error is raised to the caller.
            if (actionRule == null)
            {
                return;
            }

            Log.Info("Adding action rule {0} {1}, {2} to {3}", actionRule.Name, actionRule.Action.Name, actionRule.Action.TemplateType, device);
            try
            {
                await actionRuleClientWrapper.AddActionRuleAsync(device, actionRule, ct);
            }
            catch (VapixProtocolException e)
            {
                Log.Info($"Failed to add action rule on device {device}.Error: {e} Retrying.");
                await delayService.WaitAsync(RetryDelay, ct);
                await actionRuleClientWrapper.AddActionRuleAsync(device, actionRule, ct);
            }
        }

        private ActionRule CreateDiskNotAvailableRule(SerialNumber serialNumber, string diskId, Action ledAction, IImmutableList<Topic> eventDescriptions)
        {
            EventDescription eventDescription;
            // The disruption event is preferred, with isDisruption true. The available event with
            // isAvailable false is the fallback; both trigger when the disk cannot be used.
            if (ruleConditionService.SupportsStorageDisruptionEvent(eventDescriptions))
            {
                eventDescription = RuleConditionApi.StorageDisruptionEvent(diskId, isDisruption: true);
            }
            else if (ruleConditionService.SupportsStorageAvailableEvent(eventDescriptions))
            {
                eventDescription = RuleConditionApi.StorageAvailableEvent(diskId, isAvailable: false);
            }
            else
            {
                Log.Error("No known event possibilities detected.");
                return null;
            }

            var ruleName = GetLedActionRuleName(serialNumber, diskId);
            return new ActionRule(
                name: ruleName,
                enabled: true,
                action: ledAction,
                eventDescriptions: new List<EventDescription> { eventDescription });
        }

        private static Action GetLedAction(IImmutableList<string> actionTemplateIds)
        {
            // V1 is checked first, so a device listing both templates gets the V1 action.
            if (actionTemplateIds.Contains(V1.LedControl.TemplateId))
            {
                return StatusActionRuleApi.LedActionV1;
            }
            if (actionTemplateIds.Contains(V2.LedControlUnlimited.TemplateId))
            {
                return StatusActionRuleApi.LedActionV2;
            }

            return null;
        }

        private static IEnumerable<string> GetUsedDiskIds(IList<Action> recordingActions)
        {
            return recordingActions.OfType<V1.RecordToLocalStorage>()
                .Select(action => action.StorageId)
                .Concat(recordingActions.OfType<V2.RecordToLocalStorageFixed>().Select(action => action.StorageId))
                .Concat(recordingActions.OfType<V2.RecordToLocalStorageUnlimited>().Select(action => action.StorageId));
        }

        private static string GetLedActionRuleName(SerialNumber serialNumber, string diskId)
        {
            // Invariant formatting keeps the name culture independent, e.g. serial ABC123 and disk
            // SD_DISK give "ACC_LED_ABC123_SD_DISK".
            return FormattableString.Invariant($"ACC_LED_{serialNumber}_{diskId}");
        }
    }
}
