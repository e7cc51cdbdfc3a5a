/*
 * Runs the setup wizard's device installation in up to three ordered stages: firmware upgrade,
 * remote-communication setup and device configuration, each run only if its step is in the
 * parameters. Each stage narrows the device list it passes on. Devices whose firmware is still
 * unsupported are dropped first, along with mini cameras recording to such an NVR. Devices that
 * fail onboarding are dropped next. Per-device progress and failures go out through the mediator,
 * and a step-complete notification follows each stage that runs. Camera objects are shared across
 * stages, and their storage provider is overwritten in place when the NVR holding their storage
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Parameters.Properties;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Constants;
using CameraCompanion.Configuration;
using CameraCompanion.Credentials;
using CameraCompanion.Devices;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.Nvr.System;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Installation;
using CameraCompanion.SetupWizard.FirmwareUpgrade;
using CameraCompanion.SetupWizard.InstallCameras.Private.CommonInstallSequence;
using CameraCompanion.SetupWizard.Onboarding;
using CameraCompanion.SetupWizard.Onboarding.Private;
using CameraCompanion.SetupWizard.Passphrase;
using CameraCompanion.Wrappers.Vapix.Param;
using Common;
using Common.Mediating;
using CameraCompanion.SetupWizard.Finish;
using Device = CameraCompanion.Devices.Device;
using ProductType = CameraCompanion.Devices.ProductInfo.ProductType;
// ReSharper disable PossibleMultipleEnumeration

namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    /// <summary>
    /// Coordinates the injected installation services; it holds no state of its own between calls
    /// beyond these dependencies.
    /// </summary>
    internal sealed class InstallService : IInstallService
    {
        private readonly ICameraInstallSequence cameraInstallSequence;
        private readonly ISpeakerInstallSequence speakerInstallSequence;
        private readonly IVideoSourceInventoryEnabledSetting videoSourceInventoryEnabledSetting;
        private readonly ICloudBridgeService cloudBridgeService;
        private readonly INetworkCredentialsService networkCredentialsService;
        private readonly INvrStorageInstallationService nvrStorageInstallationService;
        private readonly INvrSystemService nvrSystemService;
        private readonly IOnboardingInstallationService onboardingInstallationService;
        private readonly IOnboardingService onboardingService;
        private readonly IPreOnboardingConfigurationService preOnboardingConfigurationService;
        private readonly IProtocolSchemeInstallationService protocolSchemeInstallationService;
        private readonly IProtocolSchemePublisher protocolSchemePublisher;
        private readonly IWizardFirmwareUpgradeService wizardFirmwareUpgradeService;
        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IMediator mediator;
        private readonly ISupportedFirmwareService supportedFirmwareService;
        private readonly ICommonInstallSequence commonInstallSequence;

        public InstallService(
            ICameraInstallSequence cameraInstallSequence,
            IOnboardingInstallationService onboardingInstallationService,
            IOnboardingService onboardingService,
            INvrStorageInstallationService nvrStorageInstallationService,
            INvrSystemService nvrSystemService,
            IPreOnboardingConfigurationService preOnboardingConfigurationService,
            IProtocolSchemeInstallationService protocolSchemeInstallationService,
            IProtocolSchemePublisher protocolSchemePublisher,
            IWizardFirmwareUpgradeService wizardFirmwareUpgradeService,
            IParamClientWrapper paramClientWrapper,
            IMediator mediator,
            ISupportedFirmwareService supportedFirmwareService,
            ICommonInstallSequence commonInstallSequence,
            ISpeakerInstallSequence speakerInstallSequence,
            IVideoSourceInventoryEnabledSetting videoSourceInventoryEnabledSetting,
            ICloudBridgeService cloudBridgeService,
            INetworkCredentialsService networkCredentialsService)
        {
            this.cameraInstallSequence = cameraInstallSequence;
            this.nvrStorageInstallationService = nvrStorageInstallationService;
            this.wizardFirmwareUpgradeService = wizardFirmwareUpgradeService;
            this.paramClientWrapper = paramClientWrapper;
            this.nvrSystemService = nvrSystemService;
            this.mediator = mediator;
            this.supportedFirmwareService = supportedFirmwareService;
            this.commonInstallSequence = commonInstallSequence;
            this.speakerInstallSequence = speakerInstallSequence;
            this.videoSourceInventoryEnabledSetting = videoSourceInventoryEnabledSetting;
            this.cloudBridgeService = cloudBridgeService;
            this.networkCredentialsService = networkCredentialsService;
            this.onboardingInstallationService = onboardingInstallationService;
            this.onboardingService = onboardingService;
            this.preOnboardingConfigurationService = preOnboardingConfigurationService;
            this.protocolSchemeInstallationService = protocolSchemeInstallationService;
            this.protocolSchemePublisher = protocolSchemePublisher;
        }

        public async Task InstallDevicesAsync(
            InstallDevicesParameters installationParameters,
            CancellationToken ct)
        {
            // Fails fast on a null parameter object before any device is contacted.
            Parameter.RequiresNotNull(installationParameters);

            using var _ = Log.CreateDisposableContext();

            // Starts from every selected device; each stage below may replace this list with a
            // smaller one.
            var devices = installationParameters.AllDevices;

            // Both branches run the unsupported-firmware filter, so devices on unsupported
            // firmware are never configured even when the upgrade step is skipped.
            if (installationParameters.InstallSteps.Contains(InstallStep.InstallFirmware))
            {
                devices = await this.FirmwareUpgradeDevicesAsync(devices, installationParameters.DevicesToUpgrade, ct);
                // Sent only after the stage finishes, so listeners see one step-complete
                // notification per stage that actually ran.
                this.mediator.NotifyNewData(new InstallStepCompleteNotification());
            }
            else
            {
                var devicesWithUnsupportedFirmware =
                    await this.FilterAndNotifyAboutDevicesWithUnsupportedFirmwareAsync(devices, ct);
                // Except compares against the filtered list, which may also contain mini cameras
                // whose host NVR failed, so those cameras are removed here too.
                devices = devices.Except(devicesWithUnsupportedFirmware).ToImmutableArray();
            }

            // Kept in a variable because the configuration stage needs it to decide whether a
            // failed camera's onboarding must be reverted.
            var remoteCommunicationSetup = installationParameters.InstallSteps.Contains(InstallStep.SetUpRemoteCommunication);
            if (remoteCommunicationSetup)
            {
                // Only devices that finished pre-onboarding configuration and onboarding come
                // back, so the configuration stage never sees the others.
                devices = await this.SetUpRemoteCommunicationAsync(
                    devices,
                    installationParameters.Site,
                    installationParameters.SecureDevicePassword,
                    installationParameters.DiskEncryptionInformation,
                    ct);
                this.mediator.NotifyNewData(new InstallStepCompleteNotification());
            }
            
            if (installationParameters.InstallSteps.Contains(InstallStep.ConfigureDevices))
            {
                await this.ConfigureDevicesAsync(installationParameters.Site, devices, remoteCommunicationSetup, ct).ConfigureAwait(false);
                this.mediator.NotifyNewData(new InstallStepCompleteNotification());
            }
        }
        
        /// <summary>
        /// Upgrades the given devices, then re-reads each device's firmware so that devices still
        /// below the supported level are excluded from the returned list.
        /// </summary>
        private async Task<IImmutableList<WizardDevice>> FirmwareUpgradeDevicesAsync(
            IImmutableList<WizardDevice> devices,
            IImmutableList<WizardDevice> devicesToUpgrade,
            CancellationToken ct)
        {
            Log.Info("Begin firmware upgrade for devices {0}", string.Join(", ", devices));
            await this.wizardFirmwareUpgradeService.FirmwareUpgradeDevicesAsync(
                    devices,
                    devicesToUpgrade,
                    ct);

            var devicesWithUnsupportedFirmware = await this.FilterAndNotifyAboutDevicesWithUnsupportedFirmwareAsync(
                devices,
                ct);
            return devices.Except(devicesWithUnsupportedFirmware).ToImmutableArray();
        }

        /// <summary>
        /// Reports each device with unsupported firmware as a fatal error, then also fails mini
        /// cameras whose storage sits on an unsupported NVR. Returns both groups together so the
        /// caller can subtract them in one step.
        /// </summary>
        private async Task<IImmutableList<WizardDevice>> FilterAndNotifyAboutDevicesWithUnsupportedFirmwareAsync(
            IImmutableList<WizardDevice> devices,
            CancellationToken ct)
        {
            var devicesWithUnsupportedFirmware = await this.GetDevicesWithUnsupportedFirmwareAsync(
                devices,
                ct);

            foreach (var device in devicesWithUnsupportedFirmware)
            {
                var additionalData = ImmutableArray.CreateBuilder<string>();
                // The additional data is a flat list of pairs: for every deployment, the device's
                // current version followed by that deployment's version. Two deployments give four
                // entries, with the current version repeated.
                foreach (var deployment in device.FirmwareDeployments)
                {
                    additionalData.Add(device.FirmwareVersion.ToString(CultureInfo.InvariantCulture));
                    additionalData.Add(deployment.Version.ToString(CultureInfo.InvariantCulture));
                }

                NotifyInstallationProgressForDevice(
                    device,
                    DeviceInstallationStatus.FailedToUpgradeToRequiredFirmware,
                    StatusType.FatalError,
                    additionalData.ToImmutableArray());
            }

            // Passes every camera in the input, not only the supported ones, so any camera
            // recording to a failed NVR loses its storage configuration.
            var camerasNotInstalled = HandleConnectedCamerasForUnsupportedNvrs(
                devicesWithUnsupportedFirmware.OfType<WizardNvr>().ToImmutableArray(),
                devices.OfType<WizardCamera>().ToImmutableArray());

            foreach (var camera in camerasNotInstalled)
            {
                NotifyInstallationProgressForDevice(
                    camera,
                    DeviceInstallationStatus.HostDeviceFailedToUpgradeToRequiredFirmware,
                    StatusType.FatalError);
            }

            // A camera can appear in both parts if it is itself unsupported and also a mini camera
            // on a failed NVR; callers only use this list with Except, so duplicates do no harm.
            return devicesWithUnsupportedFirmware.Concat(camerasNotInstalled).ToImmutableArray();
        }

        /// <summary>
        /// Applies pre-onboarding configuration, onboards the configured devices and switches the
        /// onboarded ones to HTTP. Only the successfully onboarded devices are returned.
        /// </summary>
        private async Task<IImmutableList<WizardDevice>> SetUpRemoteCommunicationAsync(
            IImmutableList<WizardDevice> devices,
            Sites.Site site,
            DevicePassword secureDevicePassword,
            IDictionary<SerialNumber, DiskEncryptionInformation> diskEncryptionInformation,
            CancellationToken ct)
        {
            var configuredDevices = await this.PerformPreOnboardingConfigurationAsync(devices, secureDevicePassword, diskEncryptionInformation, site, ct);
            var onboardResults = await this.OnboardDevicesAsync(configuredDevices, ct);
            
            // Selects by the onboarding result flag rather than by the configured list, so a
            // device that was configured but failed onboarding is excluded.
            var successfullyOnboardedDevices = onboardResults.Where(r => r.Success)
                .Select(r => r.WizardDevice)
                .ToImmutableArray();
            
            await this.protocolSchemeInstallationService.EnableHttpAsync(successfullyOnboardedDevices, site.Id, ct);

            // Compares against the original input, so this also covers devices that failed
            // pre-onboarding configuration and never reached onboarding.
            var devicesWithFailedEnableHttp = devices.Except(successfullyOnboardedDevices).ToImmutableArray();
            
            foreach (var device in devicesWithFailedEnableHttp)
            {
                // Publishes an HTTP protocol-scheme change for each device left out of onboarding,
                // so listeners update their protocol for those devices as well.
                this.protocolSchemePublisher.Notify(new ProtocolSchemeChangedNotification(device.SerialNumber, Common.Constants.ProtocolScheme.Http));
            }

            return successfullyOnboardedDevices;
        }

        /// <summary>
        /// Runs the shared configuration on all devices, then the critical camera setup, then NVR
        /// storage setup, and finally the camera and speaker install sequences in parallel. Cameras
        /// that fail the critical setup are left out of every later step.
        /// </summary>
        private async Task ConfigureDevicesAsync(Sites.Site site, IImmutableList<WizardDevice> devices, bool wasRemoteCommunicationSetup, CancellationToken ct)
        {
            await this.commonInstallSequence.ConfigureDevicesAsync(devices, ct);
            
            var updatedCameras = await this.CriticalCameraConfigurationAsync(devices.OfType<WizardCamera>(), site, wasRemoteCommunicationSetup, ct);
            
            // NVRs are chosen by product type here, not by WizardNvr type; the list is used only
            // for progress notifications and logging in SetupNvrsAsync.
            var wizardNvrs = devices.Where(d => d.ProductType == ProductType.PritaRo).ToImmutableArray();
            
            var cameras = await this.SetupNvrsAsync(wizardNvrs, updatedCameras, ct);
            
            // Devices other than cameras, door stations and speakers have no install sequence of
            // their own, so they are marked complete as soon as storage setup returns.
            var deviceWithoutInstallFailures = devices.Where(CompletesWithoutInstallSequence).ToImmutableArray();
            
            foreach (var device in deviceWithoutInstallFailures)
            {
                this.NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.CompletedInstallation);
            }

            // Cameras that passed the critical setup but are missing from the storage result are
            // reported as a non-fatal storage error. They still run the camera install sequence
            // below, which takes updatedCameras rather than cameras.
            foreach (var failedCamera in updatedCameras.Except(cameras))
            {
                this.NotifyInstallationProgressForDevice(failedCamera, DeviceInstallationStatus.FailedToConfigureStorage, StatusType.Error);
            }

            await Task.WhenAll(
                this.RunCameraInstallSequenceAsync(site, updatedCameras, ct),
                this.RunSpeakerInstallSequenceAsync(devices, ct));

            Log.Info("Completed installing all devices.");
        }
        
        /// <summary>
        /// Creates the video sources for each camera in parallel when the inventory setting is on.
        /// Failed cameras are reported as fatal, their onboarding is undone if this run onboarded
        /// them, and they are left out of the returned array. With the setting off, every camera is
        /// returned unchanged.
        /// </summary>
        private async Task<ImmutableArray<WizardCamera>> CriticalCameraConfigurationAsync(IEnumerable<WizardCamera> cameras, Sites.Site site, bool wasRemoteCommunicationSetup, CancellationToken ct)
        {
            if (!this.videoSourceInventoryEnabledSetting.Value)
            {
                Log.Debug("Feature toggle off - Video sources not configured!");
                return cameras.ToImmutableArray();
            }

            // Task.WhenAll returns results in input order, so each success flag stays paired with
            // its camera.
            var camerasResults = await Task.WhenAll(cameras.Select(async camera =>
            {
                var success = await cameraInstallSequence.TryCriticalSetupSequenceAsync(site, camera, ct);
                return (success, camera);
            }));

            await Task.WhenAll(camerasResults.Where(result => !result.success).Select(result =>
            {
                // skipConnectionStatus is set only for this failure, so the notification carries
                // no connection-status change.
                this.NotifyInstallationProgressForDevice(result.camera, DeviceInstallationStatus.FailedToCreateVideoSource, StatusType.FatalError, null, skipConnectionStatus: true);
                // Onboarding is reverted only when this run set up remote communication; otherwise
                // the camera was not onboarded by this run and nothing is undone.
                if (!wasRemoteCommunicationSetup)
                {
                    return Task.CompletedTask;
                }

                return RevertOnboardingAsync(result.camera.SerialNumber, ct);
            }));

            return camerasResults.Where(result => result.success).Select(result => result.camera).ToImmutableArray();
        }
        
        /// <summary>
        /// Returns true for product types that have no install sequence of their own. A new product
        /// type falls into the default arm and is marked complete without one.
        /// </summary>
        private static bool CompletesWithoutInstallSequence(WizardDevice device) => device.ProductType switch
        {
            ProductType.Camera => false,
            ProductType.DoorStation => false,
            ProductType.Speaker => false,
            _ => true
        };

        private Task RunSpeakerInstallSequenceAsync(IImmutableList<WizardDevice> devices, CancellationToken ct)
        {
            // A speaker-typed device that is not a WizardOtherDevice is silently skipped by OfType
            // and never runs the sequence.
            var speakers = devices
                .Where(d => d.ProductType == ProductType.Speaker)
                .OfType<WizardOtherDevice>()
                .ToImmutableArray();
            
            Log.Info($"Installing {speakers.Length} speaker(s).");

            // ToList forces the Select to run, so every speaker's sequence starts before WhenAll
            // awaits them together; a failure in any one faults the combined task.
            return Task.WhenAll(speakers.Select(speaker => Log.Context(() => speakerInstallSequence.SetupSequenceAsync(speaker, ct))).ToList());
        }

        private Task RunCameraInstallSequenceAsync(Sites.Site site, IImmutableList<WizardCamera> cameras, CancellationToken ct)
        {
            Log.Info($"Installing {cameras.Count} camera(s).");
            return Task.WhenAll(cameras.Select(camera => Log.Context(() => cameraInstallSequence.SetupSequenceAsync(site, camera, ct))).ToList());
        }

        /// <summary>
        /// Thin logging wrapper that passes the site id, password and per-serial disk encryption
        /// data to the pre-onboarding service and returns the devices it reports as configured.
        /// </summary>
        private async Task<IImmutableList<WizardDevice>> PerformPreOnboardingConfigurationAsync(IImmutableList<WizardDevice> devices, DevicePassword secureDevicePassword, IDictionary<SerialNumber, DiskEncryptionInformation> diskEncryptionInformation,
            Sites.Site site,
            CancellationToken ct)
        {
            Log.Info("Begin configure devices {0}", string.Join(", ", devices));

            return await this.preOnboardingConfigurationService.ConfigureDevicesAsync(
                devices,
                site.Id,
                secureDevicePassword, diskEncryptionInformation,
                ct);
        }
        
        /// <summary>
        /// Onboards the devices and, for each NVR that failed, strips that NVR's storage from the
        /// cameras in the same batch. Cameras keep working but no longer point at storage that will
        /// never be installed.
        /// </summary>
        private async Task<IImmutableList<OnboardingResult>> OnboardDevicesAsync(IImmutableList<WizardDevice> devices, CancellationToken ct)
        {
            Log.Info("Begin onboard devices {0}", string.Join(", ", devices));
            // Cameras are looked up in this snapshot of the input, since the onboarding results
            // only carry the failed device itself.
            var devicesArray = devices.ToImmutableArray();

            var onboardResults = await this.onboardingInstallationService.OnboardDevicesAsync(devices, ct);

            foreach (var onboardResult in onboardResults.Where(r => !r.Success && r.WizardDevice is WizardNvr))
            {
                RemoveNvrStorageFromCamera((string)onboardResult.WizardDevice.SerialNumber, devicesArray.OfType<WizardCamera>().ToImmutableArray());
            }

            return onboardResults;
        }
        
        /// <summary>
        /// Reads the running firmware of each device one at a time: NVRs through the NVR system
        /// service, all other devices through the firmware version parameter. A device is
        /// unsupported if the version is blank or fails the supported-firmware check.
        /// </summary>
        private async Task<IImmutableList<WizardDevice>> GetDevicesWithUnsupportedFirmwareAsync(
            IImmutableList<WizardDevice> devices,
            CancellationToken ct)
        {
            var devicesWithUnsupportedFirmware = ImmutableArray.CreateBuilder<WizardDevice>();

            foreach (var device in devices)
            {
                // Stays empty when the device cannot be reached, which the blank-version check
                // below then counts as unsupported.
                var firmware = string.Empty;

                try
                {
                    if (device is WizardNvr)
                    {
                        firmware = await this.nvrSystemService.GetFirmwareVersionAsync(
                            device,
                            ct);
                    }
                    else
                    {
                        var getParametersResult = await this.paramClientWrapper.GetParametersAsync(
                            device,
                            ImmutableArray.Create(Firmware.Version),
                            ct);
                        firmware = getParametersResult[Firmware.Version];
                    }
                }
                catch (VapixException e)
                {
                    Log.Error(
                        $"Failed to contact the device after firmware upgrade: {device.SerialNumber}. {e}");
                }

                // The last deployment entry is taken as the highest available version; with no
                // deployments this is null and is passed to the support check as such.
                var devicesHighestFirmwareVersion = device.FirmwareDeployments.LastOrDefault()?.Version;
                if (string.IsNullOrWhiteSpace(firmware) ||
                    !this.supportedFirmwareService.IsSupported(firmware, devicesHighestFirmwareVersion, device.ProductType))
                {
                    Log.Warn(
                        $"Device {device} has unsupported firmware. Current version: {firmware}, " +
                        $"Highest available version: {devicesHighestFirmwareVersion}.");
                    devicesWithUnsupportedFirmware.Add(device);
                }
            }

            return devicesWithUnsupportedFirmware.ToImmutable();
        }
        /// <summary>
        /// For each unsupported NVR, collects the mini cameras recording to it as not installable
        /// and clears the NVR storage from every camera recording to it. Non-mini cameras stay in
        /// the install and only lose their storage.
        /// </summary>
        private static IImmutableList<WizardCamera> HandleConnectedCamerasForUnsupportedNvrs(
            IImmutableList<WizardNvr> unsupportedNvrs,
            IImmutableList<WizardCamera> allCameras)
        {
            var camerasNotSupported = ImmutableArray.CreateBuilder<WizardCamera>();
            foreach (var failedNvr in unsupportedNvrs)
            {
                // The cameras are looked up before their storage is replaced on the next call,
                // because the lookup reads the very storage provider that call overwrites.
                camerasNotSupported.AddRange(
                    FilterMiniCamerasWithFailedHostDevice(
                        (string)failedNvr.SerialNumber,
                        allCameras));

                RemoveNvrStorageFromCamera((string)failedNvr.SerialNumber, allCameras);
            }

            return camerasNotSupported.ToImmutable();
        }

        private static IImmutableList<WizardCamera> FilterMiniCamerasWithFailedHostDevice(
            string failedNvrSerialNumber,
            IImmutableList<WizardCamera> allCameras)
        {
            return GetCamerasWithStorageOnNvr(allCameras, failedNvrSerialNumber)
                .Where(c => HardwareSupport.IsMiniCamera(c.HardwareId)).ToImmutableArray();
        }
        
        /// <summary>
        /// Marks the NVRs and cameras as setting up storage, then has the storage service prepare
        /// NVR storage and return the cameras it updated. With no cameras it returns at once and
        /// sends no notifications, even if NVRs are present.
        /// </summary>
        private async Task<IImmutableList<WizardCamera>> SetupNvrsAsync(IImmutableList<WizardDevice> successfullyOnboardedNvrs, IImmutableList<WizardCamera> wizardCameras, CancellationToken ct)
        {
            if (!wizardCameras.Any())
            {
                return wizardCameras;
            }

            foreach (var device in successfullyOnboardedNvrs.Concat(wizardCameras))
            {
                NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.SettingUpStorage);
            }

            Log.Info("Begin setup NVRs for NVRs {0} and cameras {1}", 
                string.Join(", ", successfullyOnboardedNvrs), 
                string.Join(", ", wizardCameras));

            // Only the cameras are passed on; the NVR list is used for notifications and logging
            // alone.
            return await this.nvrStorageInstallationService.PrepareNvrStorageAndGetUpdatedCamerasAsync(
                wizardCameras, ct);
        }
        
        /// <summary>
        /// Replaces the storage provider of each camera recording to the given NVR with a
        /// failed-storage entry. The camera objects are changed in place, so every list holding
        /// them sees the change.
        /// </summary>
        private static void RemoveNvrStorageFromCamera(
            string nvrSerial,
            IImmutableList<WizardCamera> wizardCameras)
        {
            foreach (var camera in GetCamerasWithStorageOnNvr(wizardCameras, nvrSerial))
            {
                Log.Info($"Removed storage configuration on {camera.SerialNumber}");
                camera.StorageInformationProvider = new SimpleStorageProvider(
                    new FailedStorageInfo("The storage was not installed correctly."));
            }
        }

        /// <summary>
        /// Matches cameras whose first storage entry (index 0) is NVR-backed and names the given
        /// NVR serial; storage at other indexes is not checked.
        /// </summary>
        private static IImmutableList<WizardCamera> GetCamerasWithStorageOnNvr(
            IImmutableList<WizardCamera> allCameras,
            string nvrSerialNumber)
        {
            return allCameras
                .Where(c => c.StorageInformationProvider.Get(0) is Devices.Storage.NetworkStorage.Nvr.IStorageInformationWithNvrDevice)
                .Where(s => ((Devices.Storage.NetworkStorage.Nvr.IStorageInformationWithNvrDevice)s.StorageInformationProvider
                    .Get(0))?.NvrSerialNumber == (SerialNumber)nvrSerialNumber)
                .ToImmutableArray();
        }
        
        /// <summary>
        /// Every per-device status goes through this one helper. Without an explicit type the
        /// status is sent as Trace, which is used for normal progress such as completion.
        /// </summary>
        private void NotifyInstallationProgressForDevice(Device device, DeviceInstallationStatus status, StatusType statusType = StatusType.Trace, IImmutableList<string>? additionalData = null, bool skipConnectionStatus = false)
        {
            this.mediator.NotifyNewData(new DeviceInstallStatusNotification(
                device.SerialNumber,
                status,
                statusType,
                additionalData, 
                skipConnectionStatus: skipConnectionStatus));
        }
        
        /// <summary>
        /// Undoes onboarding step by step: removes the device from the connection service, deletes
        /// it from the cloud bridge, then drops its stored network credentials. The calls are
        /// awaited in order, so an exception in an earlier one skips the later ones.
        /// </summary>
        private async Task RevertOnboardingAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            await this.onboardingService.RemoveDeviceFromConnectAsync(serialNumber, ct);
            await this.cloudBridgeService.DeleteDeviceAsync(serialNumber, ct);
            this.networkCredentialsService.TryRemove(serialNumber);
        }
    }
}
