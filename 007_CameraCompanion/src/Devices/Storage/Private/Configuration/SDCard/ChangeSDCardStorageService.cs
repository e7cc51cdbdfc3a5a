/*
 * Applies the SD card storage choices made for a camera. It first checks whether any chosen disk
 * differs from the camera's current storage. If one does, it cleans up the old storage and updates
 * the recorded video provider in a single device operation, and it stops early if that fails.
 * Then, for each disk that has cameras, it may run SD card encryption, changes the storage
 * configuration and refreshes the device, sending all of these through the configuration service
 * to the first camera's serial number. Finally it starts a companion configuration refresh without
 * awaiting it and sends telemetry with the overall result.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices.Refresh;
using CameraCompanion.Devices.Storage.CompanionStorageService;
using CameraCompanion.Properties;
using CameraCompanion.Recordings.RecordedVideoProvider;
using Common.Telemetering;
using Telvonex.Core.Contracts;
using System.Collections.Generic;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    internal class ChangeSDCardStorageService : IChangeSDCardStorageService
    {
        private readonly IConfigurationService configurationService;
        private readonly IChangeStorageConfigurationService changeStorageConfigurationService;
        private readonly IRefreshDeviceOperation refreshDeviceOperation;
        private readonly ISDCardEncryptionOperation sdCardEncryptionOperation;
        private readonly ISelectedStorageService selectedStorageService;
        private readonly ICleanUpStorageConfigurationService cleanUpStorageConfigurationService;
        private readonly IRecordedVideoProviderService recordedVideoProviderService;
        private readonly IDeviceService deviceService;
        private readonly ICompanionStorageConfigurationService companionStorageConfigurationService;

        public ChangeSDCardStorageService(IConfigurationService configurationService,
            IChangeStorageConfigurationService changeStorageConfigurationService,
            IRefreshDeviceOperation refreshDeviceOperation,
            ISDCardEncryptionOperation sdCardEncryptionOperation,
            ISelectedStorageService selectedStorageService,
            ICleanUpStorageConfigurationService cleanUpStorageConfigurationService,
            IRecordedVideoProviderService recordedVideoProviderService,
            IDeviceService deviceService,
            ICompanionStorageConfigurationService companionStorageConfigurationService)
        {
            this.configurationService = configurationService;
            this.changeStorageConfigurationService = changeStorageConfigurationService;
            this.refreshDeviceOperation = refreshDeviceOperation;
            this.sdCardEncryptionOperation = sdCardEncryptionOperation;
            this.selectedStorageService = selectedStorageService;
            this.cleanUpStorageConfigurationService = cleanUpStorageConfigurationService;
            this.recordedVideoProviderService = recordedVideoProviderService;
            this.deviceService = deviceService;
            this.companionStorageConfigurationService = companionStorageConfigurationService;
        }
        
        public async Task ChangeConfigurationAsync(
            Camera camera,
            bool isSDCardEncryptionAllowed,
            IDictionary<StorageConfiguration, IList<Camera>> sdCardConfigurations,
            bool isRetentionTimeChanged,
            CancellationToken ct)
        {
            sdCardConfigurations.RequiresNotNull();

            // currentStorage may be null; the ?. below then compares null with each
            // configuration's disk id.
            var currentStorage = await selectedStorageService.GetSelectedStorageAsync(camera.Id);

            // True if any target disk differs from the current one. Example: a current disk "A"
            // with configurations for "A" and "B" counts as changed.
            bool isStorageChanged = sdCardConfigurations.Any(config => currentStorage?.VapixDiskId != config.Key?.DiskId);

            if (isStorageChanged)
            {
                var setStorageToLocalDevice = await configurationService.ConfigureDeviceAsync(camera.SerialNumber,
                    new DeviceOperation(async (_, __) =>
                    {
                        // Cleanup of the previous storage finishes before the recorded video
                        // provider is updated, and both run inside the same device operation.
                        await cleanUpStorageConfigurationService.CleanUpAsync(camera, currentStorage, ct);
                        await recordedVideoProviderService.AddOrUpdateAsync(camera.SerialNumber, camera.SerialNumber, ct);
                    }, Resources.SettingCameraToDiskLocation));


                // A failed switch ends the method here. No SD card configuration is applied and no
                // telemetry is sent, but the companion configuration is still refreshed in the
                // background.
                if (!setStorageToLocalDevice)
                {
                    // Do not wait for refresh operation to be done.
                    companionStorageConfigurationService.RefreshConfigurationAsync(camera.SerialNumber, CancellationToken.None).FailOnFaulted();
                    return;
                }
            }
            
            // Starts as true and is ANDed with each storage change result, so one failed disk
            // makes the telemetry report failure.
            bool isAllConfigurationSuccessful = true;

            foreach (var configuration in sdCardConfigurations)
            {
                // Disks with no cameras are skipped. The first camera in the list identifies the
                // device that receives every operation for that disk.
                if (configuration.Value.Any())
                {
                    var cameraInList = configuration.Value.First();

                    bool isSDCardEncryptionConfigured = true;

                    // When encryption is not allowed, isSDCardEncryptionConfigured stays true, so
                    // the storage change runs in the first branch with no encryption step.
                    if (isSDCardEncryptionAllowed)
                    {
                        isSDCardEncryptionConfigured = await configurationService.ConfigureDeviceAsync(cameraInList.SerialNumber, sdCardEncryptionOperation);
                    }

                    if (isSDCardEncryptionConfigured)
                    {
                        // The storage change is run for every card, even after an earlier card
                        // fails; encryption and refresh are run for every card as well.
                        isAllConfigurationSuccessful &=
                                                       await configurationService.ConfigureDeviceAsync(cameraInList.SerialNumber, new DeviceOperation(
                                                           (_, __) =>
                                                               changeStorageConfigurationService.ChangeConfigurationAsync(configuration.Value, configuration.Key,
                                                                   ct), Resources.StorageDialogViewModel_SwitchingStorage));
                    }
                    else
                    {
                        // Reached only when the encryption operation reported failure. The storage
                        // change still runs, through the ConfigureDeviceAsync overload that takes
                        // Actions.DoNothing.
                        isAllConfigurationSuccessful &=
                                                       await configurationService.ConfigureDeviceAsync(cameraInList.SerialNumber, Actions.DoNothing, new DeviceOperation(
                                                           (_, __) =>
                                                               changeStorageConfigurationService.ChangeConfigurationAsync(configuration.Value, configuration.Key,
                                                                   ct), Resources.StorageDialogViewModel_SwitchingStorage));
                    }

                    // The refresh result is ignored and has no effect on
                    // isAllConfigurationSuccessful.
                    await configurationService.ConfigureDeviceAsync(cameraInList.SerialNumber, Actions.DoNothing, refreshDeviceOperation);
                }
            }
            
            // Do not wait for refresh operation to be done.
            companionStorageConfigurationService.RefreshConfigurationAsync(camera.SerialNumber, CancellationToken.None).FailOnFaulted();

            // The model is reported as "Unknown" when the device service has no device for this
            // serial number.
            StorageTelemetry.SendStorageChangedByStorageDialogTelemetry(
                isStorageChanged,
                isRetentionTimeChanged, 
                isAllConfigurationSuccessful, 
                deviceService.TryGetDevice(camera.SerialNumber, out var device) ? device.Model : "Unknown",
                camera.SerialNumber,
                camera.VideoSourceIndex);
        }
    }
}
