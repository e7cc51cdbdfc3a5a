/*
 * Runs the install steps that the setup wizard shares across devices, reporting each device's
 * progress as DeviceInstallStatusNotification messages through the mediator, keyed by serial
 * number. Devices are configured concurrently; within one device the skip ACA wizard parameter is
 * set first, then old record action rules are removed, then the device is reported as waiting for
 * the others. Expected step failures become Error notifications instead of stopping the sequence.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ActionRules;
using Common.Mediating;

namespace CameraCompanion.SetupWizard.InstallCameras.Private.CommonInstallSequence
{
    internal class CommonInstallSequence : ICommonInstallSequence
    {
        private readonly IMediator mediator;
        private readonly ISkipAcaWizardInstallation skipAcaWizardInstallation;
        private readonly IActionRuleService actionRuleService;

        public CommonInstallSequence(
            IMediator mediator,
            ISkipAcaWizardInstallation skipAcaWizardInstallation,
            IActionRuleService actionRuleService)
        {
            this.mediator = mediator;
            this.skipAcaWizardInstallation = skipAcaWizardInstallation;
            this.actionRuleService = actionRuleService;
        }

        public async Task ConfigureDevicesAsync(IImmutableList<WizardDevice> devices, CancellationToken ct)
        {
            using (Log.CreateDisposableContext())
            {
                // Starts every device's sequence at once and completes when all have finished; an
                // exception escaping one device's sequence faults the returned task.
                await Task.WhenAll(devices.Select(d => ConfigureDeviceAsync(d, ct)));
            }
        }

        private async Task ConfigureDeviceAsync(WizardDevice device, CancellationToken ct)
        {
            using (Log.CreateDisposableContext())
            {
                await TrySetSkipAcaWizardAsync(device, ct);
                await TryRemovePreviousStorageActionRulesAsync(device, ct);

                // Sent even after a failed step, so each device that gets this far ends on this
                // status after any Error notification.
                NotifyInstallationProgressForDevice(device, Finish.DeviceInstallationStatus.WaitingForOtherDevices);
            }
        }

        private async Task TrySetSkipAcaWizardAsync(WizardDevice device, CancellationToken ct)
        {
            Log.Info($"Configuring skip ACA wizard.");

            var ok = await skipAcaWizardInstallation.SetSkipWizardParameterAsync(device, device.ProductType, ct);
            if (!ok)
            {
                NotifyInstallationProgressForDevice(device,
                    Finish.DeviceInstallationStatus.FailedToSetSkipAcaWizard,
                    StatusType.Error);
            }
        }

        private async Task TryRemovePreviousStorageActionRulesAsync(Device device, CancellationToken ct)
        {
            Log.Info($"Removing all record action rules stored on {device}");
            try
            {
                // Sent before the call, so a failure notification below always follows this one.
                NotifyInstallationProgressForDevice(device, Finish.DeviceInstallationStatus.RemovingPreviousStorageConfiguration);
                await actionRuleService.RemoveAllRecordActionRulesOnDeviceAsync(device, ct);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Non-fatal exceptions are logged and reported, letting the device go on to the
                // waiting status.
                Log.Warn($"Failed to remove previous storage action rules on {device}. {ex}.");
                NotifyInstallationProgressForDevice(device, Finish.DeviceInstallationStatus.FailedToRemovePreviousStorageConfiguration,
                    StatusType.Error);
            }
        }

        private void NotifyInstallationProgressForDevice(Device device, Finish.DeviceInstallationStatus status,
            StatusType statusType = StatusType.Trace)
        {
            // Status type defaults to Trace; only the failure paths pass Error.
            mediator.NotifyNewData(new DeviceInstallStatusNotification(device.SerialNumber, status, statusType));
        }
    }
}
