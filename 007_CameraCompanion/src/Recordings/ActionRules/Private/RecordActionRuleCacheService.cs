/*
 * Collects the action rules that match a recording predicate for one serial number, both from the
 * camera's own rule cache and from the rule cache of every NVR. The public methods only choose a
 * predicate from the filterer, and each delegates to GetActionRulesInternalAsync. The result has
 * one DeviceActionRules entry per device with at least one match. The camera's own entry comes
 * first, then the NVRs in the order nvrService.Devices yields them.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Vapix.ActionRules;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching.Nvr;
using CameraCompanion.Devices.Nvr;
using Common;

namespace CameraCompanion.Recordings.ActionRules.Private
{
    internal class RecordActionRuleCacheService : IRecordActionRuleCacheService
    {
        private readonly IActionRuleCache actionRuleCache;
        private readonly INvrService nvrService;
        private readonly INvrActionRuleCache nvrActionRuleCache;
        private readonly IActionRuleFilterer actionRuleFilterer;

        public RecordActionRuleCacheService(IActionRuleCache actionRuleCache, INvrService nvrService, INvrActionRuleCache nvrActionRuleCache, IActionRuleFilterer actionRuleFilterer)
        {
            this.actionRuleCache = actionRuleCache;
            this.nvrService = nvrService;
            this.nvrActionRuleCache = nvrActionRuleCache;
            this.actionRuleFilterer = actionRuleFilterer;
        }

        public Task<IImmutableList<DeviceActionRules>> GetActionRulesAsync(Camera camera)
        {
            return GetActionRulesInternalAsync(camera.SerialNumber, actionRuleFilterer.IsRecordingRule(camera.SerialNumber, camera.VideoSourceIndex));
        }

        public Task<IImmutableList<DeviceActionRules>> GetActionRulesAsync(SerialNumber serialNumber)
        {
            // No video source index is passed, so the loose prefix-and-serial predicates apply and
            // rules for every source of this serial match.
            return GetActionRulesInternalAsync(serialNumber, actionRuleFilterer.IsRecordingRule(serialNumber));
        }

        public Task<IImmutableList<DeviceActionRules>> GetContinuousActionRulesAsync(Camera camera)
        {
            return GetActionRulesInternalAsync(camera.SerialNumber, actionRuleFilterer.IsContinuous(camera.SerialNumber, camera.VideoSourceIndex));
        }

        public Task<IImmutableList<DeviceActionRules>> GetMotionActionRulesAsync(Camera camera)
        {
            return GetActionRulesInternalAsync(camera.SerialNumber, actionRuleFilterer.IsMotion(camera.SerialNumber, camera.VideoSourceIndex));
        }

        public Task<IImmutableList<DeviceActionRules>> GetOptimizedActionRulesAsync(Camera camera)
        {
            return GetActionRulesInternalAsync(camera.SerialNumber, actionRuleFilterer.IsOptimized(camera.SerialNumber, camera.VideoSourceIndex));
        }

        public async Task<bool> HasOptimizedActionRuleAsync(Camera camera)
        {
            // Entries are added only when they hold at least one rule, so a non-empty list means
            // some device, camera or NVR, has a matching optimized rule.
            return (await GetOptimizedActionRulesAsync(camera)).Any();
        }

        private async Task<IImmutableList<DeviceActionRules>> GetActionRulesInternalAsync(SerialNumber serialNumber, Func<ActionRule, bool> predicate)
        {
            var actionRules = ImmutableArray.CreateBuilder<DeviceActionRules>();

            // The camera's cache yields an empty array by default, so an uninitialized camera adds
            // no entry rather than failing.
            var rules = (await actionRuleCache.GetActionRulesAsync(serialNumber)).Where(predicate).ToImmutableArray();
            if (rules.Any())
            {
                actionRules.Add(new DeviceActionRules(serialNumber, rules));
            }

            // Each NVR is queried one after another with the same predicate; since the predicates
            // match on the camera's serial text in rule names, an NVR contributes only rules whose
            // names carry that serial.
            foreach (var device in nvrService.Devices)
            {
                rules = (await nvrActionRuleCache.GetAsync(device.SerialNumber)).Where(predicate).ToImmutableArray();
                if (rules.Any())
                {
                    actionRules.Add(new DeviceActionRules(device.SerialNumber, rules));
                }
            }
            // An empty list comes back when neither the camera nor any NVR has a matching rule.
            return actionRules.ToImmutable();
        }
    }
}
