/*
 * Configures recording storage for one camera during setup and then sends a telemetry event. The
 * runtime type of the storage information picks the path: stream storage on an NVR, or the disk
 * path (network share or SD card) for every other kind. InstallAsync first reports a
 * FailedStorageInfo as a failed preparation but still runs the install path. It returns without
 * telemetry for UnconfiguredStorageInformation, and otherwise looks up the recorder model and NVR
 * serial number. Each install path runs its steps in order and stops at the first failure,
 * publishing an error DeviceInstallStatusNotification through the mediator and returning false.
 * Only VapixException is caught in those steps, so other exceptions propagate to the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Contracts.Private;
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using Telvonex.Vapix;
using Telvonex.Vapix.Users;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.Nvr.Storage;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr;
using CameraCompanion.Devices.Users;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.LedStatus;
using CameraCompanion.Wrappers.Vapix.BasicDeviceInformation;
using Common;
using Common.Mediating;
using Common.Telemetry;

namespace CameraCompanion.SetupWizard.InstallCameras.Private.Storage
{
    internal class StorageInstallation : IStorageInstallation
    {
        /// <summary>
        /// Used for the NVR serial number in telemetry when the storage has no NVR; the recorder
        /// model is left null in that case and omitted instead.
        /// </summary>
        private const string NotApplicable = "n/a";

        private readonly IDiskInstallation diskInstallation;
        private readonly ILedStorageStatusService ledStorageStatusService;
        private readonly IActionRuleInstallation actionRuleInstallation;
        private readonly INvrExternalDeviceEventApiService nvrExternalDeviceEventApiService;
        private readonly IStreamProfilesConfigurationService streamProfilesConfigurationService;
        private readonly IDeviceUserService deviceUserService;
        private readonly IDeviceFactory deviceFactory;
        private readonly IMediator mediator;
        private readonly IBasicDeviceInformationClientWrapper basicDeviceInformationClientWrapper;

        public StorageInstallation(
            IDiskInstallation diskInstallation,
            IActionRuleInstallation actionRuleInstallation,
            INvrExternalDeviceEventApiService nvrExternalDeviceEventApiService,
            IStreamProfilesConfigurationService streamProfilesConfigurationService,
            IDeviceUserService deviceUserService,
            IDeviceFactory deviceFactory,
            ILedStorageStatusService ledStorageStatusService,
            IMediator mediator,
            IBasicDeviceInformationClientWrapper basicDeviceInformationClientWrapper)
        {
            this.actionRuleInstallation = actionRuleInstallation;
            this.streamProfilesConfigurationService = streamProfilesConfigurationService;
            this.deviceUserService = deviceUserService;
            this.deviceFactory = deviceFactory;
            this.mediator = mediator;
            this.basicDeviceInformationClientWrapper = basicDeviceInformationClientWrapper;
            this.ledStorageStatusService = ledStorageStatusService;
            this.nvrExternalDeviceEventApiService = nvrExternalDeviceEventApiService;
            this.diskInstallation = diskInstallation;
        }

        /// <inheritdoc />
        public Task InstallAsync(Camera camera, ProductType productType, IStorageInformation storageInformation,
            DeviceCapabilities deviceCapabilities, string cameraName, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));

            return Log.Context(async () =>
                {
                    Log.Info($"Configuring storage for {camera.SerialNumber}.");
                    // Preparation and installation outcomes are tracked separately, and a failed
                    // preparation does not stop the installation below. Telemetry can therefore
                    // report preparation false alongside either installation result.
                    bool successfulPreparation = NotifyForFailedStoragePreparation(camera, storageInformation);

                    bool successfulInstallation;
                    // Only StreamStorageInfo goes to the NVR path; FailedStorageInfo,
                    // UnconfiguredStorageInformation and any other kind all go to the disk path.
                    if (storageInformation is StreamStorageInfo streamStorageInfo)
                    {
                        successfulInstallation =
                            await InternalWizardInstallStreamStorageAsync(camera, productType, streamStorageInfo, ct).ConfigureAwait(false);
                    }
                    else
                    {
                        successfulInstallation = await InstallNetworkShareOrSdCardAsync(camera, productType,
                                storageInformation, deviceCapabilities, ct)
                            .ConfigureAwait(false);
                    }


                    // This check runs after installation, so unconfigured storage still passes
                    // through the disk path but produces no telemetry event.
                    if (storageInformation is UnconfiguredStorageInformation)
                    {
                        return;
                    }


                    // Yields the NVR's full product name, "Unknown" if the lookup throws a
                    // VapixException, or null when the storage has no NVR.
                    string recorderModelName = await TryGetRecorderModelAsync(storageInformation, ct).ConfigureAwait(false);
                    string nvrSerialNumber = TryGetNvrSerialNumber(storageInformation) ?? NotApplicable;
                    TelemetryHelper.SendStorageInstallationTelemetry(successfulPreparation, successfulInstallation, cameraName,
                        camera.SerialNumber, camera.VideoSourceIndex,
                        recorderModelName, nvrSerialNumber);
                }
            );
        }

        /// <summary>
        /// Steps in order: add the stream credential as an operater user on the camera, enable the
        /// camera's events on the NVR, install missing default stream profiles on the NVR, then
        /// install action rules. A trace status is published first, and each failure publishes an
        /// error status and returns false without undoing earlier steps.
        /// </summary>
        private async Task<bool> InternalWizardInstallStreamStorageAsync(Camera camera, ProductType productType,
                StreamStorageInfo streamStorageInfo, CancellationToken ct)
        {
            // The NVR is addressed only through a device built from the stored serial number.
            Device nvrDevice = deviceFactory.Create(streamStorageInfo.NvrSerialNumber);
            Log.Info($"Configuring stream storage for {camera.SerialNumber} using {nvrDevice}.");
            NotifyInstallationProgressForCamera(camera, Finish.DeviceInstallationStatus.ConfiguringRecordings,
                StatusType.Trace);

            try
            {
                // Only VapixException is caught here; any other exception from this call escapes
                // InstallAsync.
                await deviceUserService.AddOrUpdateUserAsync(camera.Device, streamStorageInfo.Credential,
                    UserGroup.operater, ct);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to create a user for stream storage on {camera.Device}. {e}");
                NotifyInstallationProgressForCamera(camera,
                    Finish.DeviceInstallationStatus.FailedToConfigureStorage,
                    StatusType.Error);
                return false;
            }

            // This failure is reported against the NVR rather than the camera, so its notification
            // carries no video source index.
            if (!await nvrExternalDeviceEventApiService.TryEnableEventsAsync(nvrDevice, camera.SerialNumber, ct))
            {
                NotifyInstallationProgressForDevice(nvrDevice, Finish.DeviceInstallationStatus.FailedToEnableEvents,
                    StatusType.Error);
                return false;
            }

            try
            {
                // The recorder side is always given ProductType.PritaRo, while the camera side
                // uses the caller's productType.
                var streamProfileParameters =
                    new StreamProfileParameters(nvrDevice, ProductType.PritaRo, camera, productType);
                await streamProfilesConfigurationService.InstallMissingDefaultProfilesAsync(streamProfileParameters, ct);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to configure stream profiles on NVR {nvrDevice}. {e}");
                NotifyInstallationProgressForCamera(camera,
                    Finish.DeviceInstallationStatus.FailedToConfigureStreamProfiles,
                    StatusType.Error);
                return false;
            }

            try
            {
                // Action rules are installed last, after the user, events and stream profiles are
                // in place.
                await actionRuleInstallation.InstallAsync(camera, streamStorageInfo, ct);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to configure action rules on device {camera}. {e}");

                NotifyInstallationProgressForCamera(camera,
                    Finish.DeviceInstallationStatus.FailedToConfigureActionRules,
                    StatusType.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false only for FailedStorageInfo, after publishing an error status and logging
        /// its message. Any other type, including null, returns true without publishing anything.
        /// </summary>
        private bool NotifyForFailedStoragePreparation(Camera camera, IStorageInformation storageInformation)
        {
            if (storageInformation is FailedStorageInfo failedStorage)
            {
                NotifyInstallationProgressForCamera(camera,
                    Finish.DeviceInstallationStatus.FailedToConfigureStorage,
                    StatusType.Error);

                Log.Warn(failedStorage.FailureMessage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// InstallDiskAsync is not wrapped in a try, so any exception it throws propagates. After
        /// it completes, a trace status is published, the LED status is set if the storage has a
        /// disk id, and then the action rules are installed.
        /// </summary>
        private async Task<bool> InstallNetworkShareOrSdCardAsync(Camera camera, ProductType productType,
            IStorageInformation storageInformation, DeviceCapabilities deviceCapabilities, CancellationToken ct)
        {
            await diskInstallation.InstallDiskAsync(camera.Device, productType, storageInformation, deviceCapabilities,
                    ct);

            NotifyInstallationProgressForCamera(camera, Finish.DeviceInstallationStatus.ConfiguringRecordings,
                StatusType.Trace);

            // The LED status step is skipped entirely when no usable disk id exists, and the
            // method continues to the action rules.
            if (TryGetDiskIdIfStorageTypeSupportsLedStatus(storageInformation, out var diskId))
            {
                if (!await ledStorageStatusService.AddOrUpdateStatusAsync(camera.Device, diskId, ct))
                {
                    NotifyInstallationProgressForCamera(camera,
                        Finish.DeviceInstallationStatus.FailedToConfigureLedActionRule,
                        StatusType.Error);
                    return false;
                }
            }

            try
            {
                await actionRuleInstallation.InstallAsync(camera, storageInformation, ct);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to configure action rules on device {camera}. {e}");

                NotifyInstallationProgressForCamera(camera,
                    Finish.DeviceInstallationStatus.FailedToConfigureActionRules,
                    StatusType.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only for a UsableStorageInformation that is not stream storage and has a
        /// non-empty DiskId. For example, a usable storage whose DiskId is null leaves diskId null
        /// and returns false, and stream storage always returns false with an empty diskId.
        /// </summary>
        private static bool TryGetDiskIdIfStorageTypeSupportsLedStatus(IStorageInformation storageInformation, out string diskId)
        {
            diskId = string.Empty;
            if (storageInformation is UsableStorageInformation usableStorageInformation and not StreamStorageInfo)
            {
                diskId = usableStorageInformation.DiskId;
            }

            return string.IsNullOrEmpty(diskId) == false;
        }

        /// <summary>
        /// The camera's VideoSourceIndex goes into the notification, so statuses for different
        /// video sources of one camera stay distinct.
        /// </summary>
        private void NotifyInstallationProgressForCamera(Camera camera, Finish.DeviceInstallationStatus status, StatusType statusType =
            StatusType.Trace)
        {
            DeviceInstallStatusNotification statusNotification =
                new DeviceInstallStatusNotification(camera.SerialNumber, status,
                    statusType, null, camera.VideoSourceIndex);

            mediator.NotifyNewData(statusNotification);
        }

        private void NotifyInstallationProgressForDevice(Device device, Finish.DeviceInstallationStatus status,
            StatusType statusType =
            StatusType.Trace)
        {
            // No video source index is passed here, unlike the camera variant.
            var statusNotification = new DeviceInstallStatusNotification(device.SerialNumber, status, statusType);
            mediator.NotifyNewData(statusNotification);
        }

        private async Task<string> TryGetRecorderModelAsync(IStorageInformation storage, CancellationToken ct)
        {
            // Only storage that exposes an NVR serial number triggers a network lookup; the result
            // feeds the RecorderModel telemetry field.
            if (storage is IStorageInformationWithNvrDevice nvrStorage)
            {
                try
                {
                    Device device = deviceFactory.Create(nvrStorage.NvrSerialNumber);

                    var result = await basicDeviceInformationClientWrapper.GetAllPropertiesAsync(device, ct).ConfigureAwait(false);

                    return result.ProductFullName;
                }
                catch (VapixException e)
                {
                    Log.Warn($"Failed to retrieve basic device info on {nvrStorage.NvrSerialNumber}. {e}");
                    return "Unknown";
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null for storage without an NVR, which InstallAsync replaces with "n/a".
        /// </summary>
        private static string TryGetNvrSerialNumber(IStorageInformation storage)
        {
            SerialNumber nvrSerialNumber = storage is IStorageInformationWithNvrDevice nvrStorage
                ? nvrStorage.NvrSerialNumber
                : null;

            return nvrSerialNumber;
        }
    }
}
