/*
 * Looks up the recorded-video provider for a camera's serial number, builds a device from it, and
 * lists the recording action rules on that device. It narrows them by serial number and video
 * source index, then sends the enabled ones back through the action rule service's update call.
 * The steps run in sequence under one cancellation token.
 */
using Telvonex.Vapix.ActionRules;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ActionRules;
using CameraCompanion.Recordings.RecordedVideoProvider;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Recordings.ActionRules.Private
{
    internal class RecordingsRestarter : IRecordingsRestarter
    {
        private readonly IActionRuleService actionRuleService;
        private readonly IActionRuleFilterer actionRuleFilterer;
        private readonly IRecordedVideoProviderService recordedVideoProviderService;
        private readonly IDeviceFactory deviceFactory;

        public RecordingsRestarter(
            IActionRuleService actionRuleService,
            IActionRuleFilterer actionRuleFilterer,
            IRecordedVideoProviderService recordedVideoProviderService,
            IDeviceFactory deviceFactory)
        {
            this.actionRuleService = actionRuleService;
            this.actionRuleFilterer = actionRuleFilterer;
            this.recordedVideoProviderService = recordedVideoProviderService;
            this.deviceFactory = deviceFactory;
        }

        /// <inheritdoc />
        public async Task RestartRecordingsAsync(Camera camera, CancellationToken ct)
        {
            // This lookup comes first because every later rule call uses the device built from its
            // result.
            var folderManagedbyCC = await recordedVideoProviderService.GetAsync(camera.SerialNumber, ct).ConfigureAwait(false);
            var device = deviceFactory.Create(folderManagedbyCC);
            var rules = await actionRuleService.ListAllRecordingActionRulesOnDeviceAsync(device, camera.SerialNumber, ct).ConfigureAwait(false);

            var recordingsActionRulesToDisable = actionRuleFilterer.FilterOnRecordingActionRules(rules, camera.SerialNumber, camera.VideoSourceIndex);

            // Disabled rules are dropped here, so if none are enabled the update call receives an
            // empty array.
            ImmutableArray<ActionRule> updatedRules = recordingsActionRulesToDisable.Where(a => a.IsEnabled).ToImmutableArray();

            await actionRuleService.UpdateActionRulesAsync(device, updatedRules, ct).ConfigureAwait(false);
        }
    }
}
