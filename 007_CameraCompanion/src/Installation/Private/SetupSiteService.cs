/*
 * Starts a site setup installation for a set of wizard devices and runs it in the background.
 * Start chooses which devices need a firmware upgrade and which install steps apply. It then
 * launches RunInstallationAsync without awaiting it and returns the new id together with the
 * steps. The background run registers the installation with IInstallationStatusService, announces
 * Started and calls the install service when there are steps. It then sets up offline mode if
 * requested, and always ends by announcing Completed and clearing the close warning.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.ApplicationWindow;
using CameraCompanion.OfflineMode;
using CameraCompanion.Properties;
using CameraCompanion.Settings;
using CameraCompanion.SetupWizard;
using CameraCompanion.SetupWizard.Finish;
using CameraCompanion.SetupWizard.InstallCameras;
using CameraCompanion.SetupWizard.InstallCameras.Private;
using CameraCompanion.SetupWizard.InstallCameras.Private.TimeMeasurements;
using CameraCompanion.SetupWizard.Passphrase;
using CameraCompanion.Sites;
using Common;
using Common.Mediating;

namespace CameraCompanion.Installation.Private
{
    internal sealed class SetupSiteService : ISetupSiteService
    {
        private readonly ICloseApplicationWarner closeApplicationWarner;
        private readonly IInstallService installService;
        private readonly IFirmwareUpgradeEnabledSetting firmwareUpgradeEnabledSetting;
        private readonly IOfflineSiteService offlineSiteService;
        private readonly IInstallationStatusService installationStatusService;
        private readonly IMediator mediator;

        public SetupSiteService(
            ICloseApplicationWarner closeApplicationWarner,
            IInstallService installService,
            IFirmwareUpgradeEnabledSetting firmwareUpgradeEnabledSetting,
            IOfflineSiteService offlineSiteService,
            IInstallationStatusService installationStatusService,
            IMediator mediator)
        {
            this.closeApplicationWarner = closeApplicationWarner;
            this.installService = installService;
            this.firmwareUpgradeEnabledSetting = firmwareUpgradeEnabledSetting;
            this.offlineSiteService = offlineSiteService;
            this.mediator = mediator;
            this.installationStatusService = installationStatusService;
        }

        public InstallationInformation Start(
            IImmutableList<WizardDevice> devices,
            Site site,
            DevicePassword password,
            IDictionary<SerialNumber, DiskEncryptionInformation> diskEncryptionInformation,
            bool shouldEnableOfflineMode,
            CancellationToken ct)
        {
            // A fresh id on every call meets the status service's rule that an id can be tracked
            // only once.
            var installationId = Guid.NewGuid();

            var devicesToUpgrade = GetDevicesToUpgrade(devices);
            var steps = DetermineNeededInstallationSteps(devices, devicesToUpgrade);

            // Not awaited. The code before RunInstallationAsync's first await runs before Start
            // returns, so tracking is registered and Started is published by then. Later faults
            // are handled by FailOnFaulted.
            RunInstallationAsync(steps, devices, devicesToUpgrade, password, diskEncryptionInformation, site, shouldEnableOfflineMode, installationId, ct).FailOnFaulted();

            return new InstallationInformation(installationId, steps);
        }

        private async Task RunInstallationAsync(
            IImmutableList<InstallStep> steps, 
            IImmutableList<WizardDevice> devices, 
            IImmutableList<WizardDevice> devicesToUpgrade, 
            DevicePassword password, 
            IDictionary<SerialNumber, DiskEncryptionInformation> diskEncryptionInformation,
            Site site, bool shouldEnableOfflineMode,
            Guid installationId,
            CancellationToken ct)
        {
            // Must come before any notification below, or the Completed and device notifications
            // would find no tracked entry.
            installationStatusService.BeginTrackStatusForInstallation(installationId, devices, ct);

            mediator.NotifyNewData(new InstallationProgressNotification(InstallationProgress.Started, installationId));
            // Asks the user to confirm closing while installation runs; it is cleared when the
            // installation ends, whether or not it succeeded.
            closeApplicationWarner.SetWarningState(true, Resources.Common_Are_you_sure_you_want_to_cancel_installation);

            try
            {
                // Steps are empty only when there are no devices; offline setup still runs in that
                // case.
                if (steps.Any())
                {
                    var installParams = new InstallDevicesParameters(
                        devices,
                        devicesToUpgrade,
                        password,
                        diskEncryptionInformation,
                        site,
                        steps);

                    await installService.InstallDevicesAsync(installParams, ct);
                }

                // Runs after device installation and before the finally block, so its
                // FailedToSetupOfflineAccess notifications reach the status service while its
                // device subscription is still live.
                await SetupOfflineModeIfEnabledAsync(shouldEnableOfflineMode, site, installationId, ct);
            }
            finally
            {
                // Sent on success, failure and cancellation alike. It triggers the status
                // service's outcome logging and subscription disposal. Any exception still
                // propagates after this block.
                mediator.NotifyNewData(new InstallationProgressNotification(InstallationProgress.Completed, installationId));
                closeApplicationWarner.SetWarningState(false, null);
            }
        }


        private IImmutableList<WizardDevice> GetDevicesToUpgrade(IImmutableList<WizardDevice> devices)
        {
            // With the setting off, no device is upgraded, and DetermineNeededInstallationSteps
            // therefore omits InstallFirmware.
            if (!firmwareUpgradeEnabledSetting.Value)
            {
                return ImmutableArray<WizardDevice>.Empty;
            }

            // Example: of three devices, one lacks the latest firmware, one lacks it but is marked
            // to skip, and one is current; only the first is returned.
            return devices
                .Where(d => !d.HasLatestFirmware && !d.SkipFirmwareUpgrade)
                .ToImmutableArray();
        }

        private static IImmutableList<InstallStep> DetermineNeededInstallationSteps(
            IImmutableList<WizardDevice> allDevices,
            IImmutableList<WizardDevice> devicesToUpgrade)
        {
            // No devices means no steps, so RunInstallationAsync skips InstallDevicesAsync.
            if (!allDevices.Any())
            {
                return ImmutableArray<InstallStep>.Empty;
            }

            var steps = ImmutableArray.CreateBuilder<InstallStep>();

            // Example: with one device to upgrade the steps are InstallFirmware,
            // SetUpRemoteCommunication and ConfigureDevices; with none, only the last two.
            if (devicesToUpgrade.Any())
            {
                steps.Add(InstallStep.InstallFirmware);
            }

            steps.Add(InstallStep.SetUpRemoteCommunication);
            steps.Add(InstallStep.ConfigureDevices);

            return steps.ToImmutable();
        }

        private async Task SetupOfflineModeIfEnabledAsync(bool shouldEnableOfflineMode, Site site, Guid installationId, CancellationToken ct)
        {
            if (!shouldEnableOfflineMode)
            {
                // When offline mode is off, telemetry is still sent with both flags false, and no
                // SettingUpOfflineMode progress is published.
                WizardOfflineModeTelemetry.SendTrackData(site.Id, false, false);
                return;
            }

            mediator.NotifyNewData(new InstallationProgressNotification(InstallationProgress.SettingUpOfflineMode, installationId));

            // Runs the synchronization on the thread pool, and the token is passed both to
            // Task.Run and to AddOrUpdateAsync.
            var synchronizationResult = await Task.Run(async () => await offlineSiteService.AddOrUpdateAsync(
                site.Id,
                site.Name,
                ct), ct);

            // Each serial whose user configuration failed is reported as an Error status. Since
            // that is not Trace, the status service sends install-error telemetry and updates that
            // device's view model.
            foreach (var serialNumber in synchronizationResult.UserConfigurationFailed)
            {
                mediator.NotifyNewData(new DeviceInstallStatusNotification(
                    serialNumber,
                    DeviceInstallationStatus.FailedToSetupOfflineAccess,
                    StatusType.Error));
            }

            // The telemetry records that offline mode was requested, and whether the
            // synchronization reported success.
            WizardOfflineModeTelemetry.SendTrackData(site.Id, true, synchronizationResult.Success);
        }
    }
}
