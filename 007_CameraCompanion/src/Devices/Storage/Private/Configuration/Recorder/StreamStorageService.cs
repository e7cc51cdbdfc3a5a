/*
 * Installs a camera's stream storage on an NVR, removes it again and changes how long recordings
 * are kept. Installation runs as a fixed chain: it resolves the NVR's volumes, selection info and
 * IPv6 info, builds the stream storage description, installs it, and then configures the camera
 * and NVR around it. Any non-fatal failure in that chain is turned into a false result. A false
 * result shows an error dialog, and a true result registers the recorded video provider.
 * Uninstalling works through the NVR-side configuration in reverse order and then resets the
 * camera's NTP server. Retention updates go through recording groups when the NVR exposes that
 * API, and through the storage volume otherwise.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Users;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration;
using CameraCompanion.Configuration.Caching.Nvr;
using CameraCompanion.Devices.ActionRules;
using CameraCompanion.Devices.Api;
using CameraCompanion.Devices.NetworkSettings.NetworkAddress;
using CameraCompanion.Devices.Nvr.Storage;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Installation;
using CameraCompanion.Devices.TimeSettings;
using CameraCompanion.Devices.Users;
using CameraCompanion.Recordings.ActionRules.RecordingGroups;
using CameraCompanion.Recordings.MotionDetection;
using CameraCompanion.Recordings.RecordedVideoProvider;
using CameraCompanion.SetupWizard.InstallCameras;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Wrappers.Vapix.Nvr.Storage.Volume;
using Common;

namespace CameraCompanion.Devices.Storage.Private.Configuration.Recorder
{
    /// <summary>
    /// Handles installing camera storage on NVR.
    /// </summary>
    internal class StreamStorageService :
        IStreamStorageService
    {
        /// <summary>
        /// Every collaborator arrives through the constructor and is only read afterwards; the
        /// class holds no other state between calls.
        /// </summary>
        private readonly INvrStorageVolumeClientWrapper nvrStorageVolumeClientWrapper;
        private readonly IDeviceFactory deviceFactory;
        private readonly INvrStreamStorageInstallationService nvrStreamStorageInstallationService;
        private readonly INvrVolumesCache nvrVolumesCache;
        private readonly ISelectableNvrProvider selectableNvrProvider;
        private readonly IStreamStorageFactory streamStorageFactory;
        private readonly INtpSettingsService ntpSettingsService;
        private readonly INvrIpv6Cache nvrIpv6Cache;
        private readonly IProductTypeService productTypeService;
        private readonly IApiService apiService;
        private readonly INvrStorageApiService nvrStorageApiService;
        private readonly IRecordingGroupService recordingGroupService;
        private readonly IDeviceUserService deviceUserService;
        private readonly IActionRuleInstallation actionRuleInstallation;
        private readonly IStreamProfileService streamProfileService;
        private readonly IStreamProfileBuilderService streamProfileBuilderService;
        private readonly ICameraService cameraService;
        private readonly IConfigurationErrorHandler configurationErrorHandler;
        private readonly IRecordedVideoProviderService recordedVideoProviderService;
        private readonly INvrExternalDeviceEventApiService nvrExternalDeviceEventApiService;
        private readonly INvrQuotaService nvrQuotaService;
        private readonly IActionRuleService actionRuleService;
        private readonly IStreamProfilesConfigurationService streamProfilesConfigurationService;
        private readonly IVmdService vmdService;

        /// <summary>
        /// Each dependency is stored as given, with no null checks, so a missing service only fails
        /// when a method that uses it runs.
        /// </summary>
        public StreamStorageService(
            INvrStorageVolumeClientWrapper nvrStorageVolumeClientWrapper,
            ICameraService cameraService,
            IConfigurationErrorHandler configurationErrorHandler,
            IRecordedVideoProviderService recordedVideoProviderService,
            IActionRuleService actionRuleService,
            IStreamProfilesConfigurationService streamProfilesConfigurationService,
            INvrExternalDeviceEventApiService nvrExternalDeviceEventApiService,
            INvrQuotaService nvrQuotaService,
            IDeviceFactory deviceFactory,
            INvrStreamStorageInstallationService nvrStreamStorageInstallationService,
            INvrVolumesCache nvrVolumesCache,
            ISelectableNvrProvider selectableNvrProvider,
            IStreamStorageFactory streamStorageFactory,
            INtpSettingsService ntpSettingsService,
            INvrIpv6Cache nvrIpv6Cache,
            IProductTypeService productTypeService,
            IApiService apiService,
            INvrStorageApiService nvrStorageApiService,
            IRecordingGroupService recordingGroupService,
            IDeviceUserService deviceUserService,
            IActionRuleInstallation actionRuleInstallation,
            IStreamProfileService streamProfileService,
            IStreamProfileBuilderService streamProfileBuilderService,
            IVmdService vmdService)
        {
            this.nvrStorageVolumeClientWrapper = nvrStorageVolumeClientWrapper;
            this.deviceFactory = deviceFactory;
            this.nvrStreamStorageInstallationService = nvrStreamStorageInstallationService;
            this.nvrVolumesCache = nvrVolumesCache;
            this.selectableNvrProvider = selectableNvrProvider;
            this.streamStorageFactory = streamStorageFactory;
            this.ntpSettingsService = ntpSettingsService;
            this.nvrIpv6Cache = nvrIpv6Cache;
            this.productTypeService = productTypeService;
            this.apiService = apiService;
            this.nvrStorageApiService = nvrStorageApiService;
            this.recordingGroupService = recordingGroupService;
            this.deviceUserService = deviceUserService;
            this.actionRuleInstallation = actionRuleInstallation;
            this.streamProfileService = streamProfileService;
            this.streamProfileBuilderService = streamProfileBuilderService;
            this.cameraService = cameraService;
            this.configurationErrorHandler = configurationErrorHandler;
            this.recordedVideoProviderService = recordedVideoProviderService;
            this.nvrExternalDeviceEventApiService = nvrExternalDeviceEventApiService;
            this.nvrQuotaService = nvrQuotaService;
            this.actionRuleService = actionRuleService;
            this.streamProfilesConfigurationService = streamProfilesConfigurationService;
            this.vmdService = vmdService;
        }

        /// <inheritdoc/>
        public async Task InstallStorageAsync(Device device, SerialNumber nvrSerialNumber, int? retentionTimeInDays, CancellationToken ct)
        {
            // Only the NVR serial is checked here; InstallAsync checks the device before its try
            // block, so a null device throws to the caller instead of becoming a false result.
            Parameter.RequiresNotNullOrWhiteSpace(nvrSerialNumber);

            // InstallAsync reports most failures as false rather than throwing, so this branch
            // decides between registering the camera/NVR pair for recorded video and showing the
            // error dialog for the device.
            if (await InstallAsync(device, nvrSerialNumber, retentionTimeInDays, ct))
            {
                await recordedVideoProviderService.AddOrUpdateAsync(device.SerialNumber, nvrSerialNumber, ct);
            }
            else
            {
                configurationErrorHandler.ShowErrorDialog(device.SerialNumber);
            }
        }
        
        /// <inheritdoc/>
        /// <exception cref="NoContactException">The original device is no longer available</exception>
        /// <exception cref="VapixException">Underlying cause was an HTTP communication problem</exception>
        public async Task UninstallAsync(Camera camera, StreamStorage streamStorage, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera);

            // The camera is validated but streamStorage is not, so a null storage fails when its
            // NvrSerial is read.
            Log.Info($"Uninstalling stream storage for {camera}.");

            // Given how it works currently, this really shouldn't be a device saved for the camera (it is requested from the
            // NVR in the install), as it has not actually been saved. Regardless, it is the device that should be used for all
            // actions that remove or modify things at the existing target.
            Device nvrDevice = deviceFactory.Create(streamStorage.NvrSerial);
            // Order matters: NVR events for the camera are stopped first. Action rules and stream
            // profiles are then removed with VapixException tolerated, except NoContactException.
            // The external device is deleted unwrapped, so its Vapix errors reach the caller.
            await nvrExternalDeviceEventApiService.TryDisableEventsAsync(nvrDevice, camera.SerialNumber, ct);
            await TryRemoveActionRulesAsync(nvrDevice, camera.SerialNumber, ct);
            await TryRemoveStreamProfilesAsync(nvrDevice, camera, ct);
            await nvrStorageApiService.DeleteExternalDeviceAsync(deviceFactory.Create(streamStorage.NvrSerial), camera.SerialNumber, ct);
            // The NTP parameter gets null where installation passes the NVR's IPv6 address.
            var productType = productTypeService.Get(camera.SerialNumber);
            await ntpSettingsService.SetNtpServerAsync(new NtpParameter(camera.Device, productType, null), ct).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public async Task UpdateRetentionTimeAsync(Device device, SerialNumber nvrSerial, string storageId, int? retentionTimeInDays, CancellationToken ct)
        {
            Parameter.RequiresNotNull(storageId);

            Log.Info($"Updating volume {storageId} with retention time {retentionTimeInDays}");

            Device nvrDevice = deviceFactory.Create(nvrSerial);
            // With the "recording-group" API present, retention is applied to every camera of the
            // device through recording groups and storageId is not used. Without it, only the
            // single volume is updated.
            if (await apiService.IsApiAvailableAsync(nvrDevice, "recording-group", ct).ConfigureAwait(false))
            {
                var cameras = cameraService.GetCamerasForDevice(device);
                foreach (var camera in cameras)
                {
                    await recordingGroupService.AddOrUpdateRecordingGroupsAsync(nvrDevice, camera, retentionTimeInDays, ct);
                }
            }
            else
            {
                // A null retention is sent as 7000, so a caller passing 30 sends 30 and one
                // passing null sends 7000. A false result is only logged, and the method still
                // completes normally.
                if (!await nvrStorageVolumeClientWrapper.UpdateStorageVolumeAsync(nvrDevice, storageId, retentionTimeInDays ?? 7000, ct))
                {
                    Log.Warn($"Failed to update volume on {nvrDevice} for {storageId}.");
                }
            }
        }

        /// <summary>
        /// Returns true only when every step finishes. It returns false when NVR info or IPv6 info
        /// is missing, when the quota update fails, or when a non-fatal exception is thrown by any
        /// step.
        /// </summary>
        private async Task<bool> InstallAsync(Device device, SerialNumber nvrSerialNumber, int? retentionTimeInDays, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(nvrSerialNumber);

            try
            {
                Log.Info($"Installing stream storage for {device} on {nvrSerialNumber}.");
                var nvrDevice = deviceFactory.Create(nvrSerialNumber);
                // Volumes are read from the cache before the NVR info is checked, and they are
                // handed unchanged to the installation service.
                var volumes = await nvrVolumesCache.GetAsync(nvrDevice.SerialNumber);
                SelectableNvr selectableNvr = await selectableNvrProvider.TryGetSelectableNvrAsync(nvrSerialNumber);
                // Both lookups return before any installation call is made, so a missing entry
                // leaves nothing half-configured.
                if (selectableNvr == null)
                {
                    Log.Warn($"Failed to get NVR information for {nvrSerialNumber}.");
                    return false;
                }

                Ipv6Info ipv6Info = await nvrIpv6Cache.TryGetAsync(nvrSerialNumber);
                if (ipv6Info == null)
                {
                    Log.Warn($"Failed to get NVR IPv6 information for {nvrSerialNumber}.");
                    return false;
                }

                // The NVR serial used here comes from the selectable NVR's device, not from the
                // nvrSerialNumber argument.
                var streamStorageInfo = streamStorageFactory.Create(selectableNvr, ipv6Info, selectableNvr.NvrDevice.SerialNumber, device.SerialNumber, retentionTimeInDays);

                await nvrStreamStorageInstallationService.InstallStorageAsync(device, streamStorageInfo, volumes, ct);

                var productType = productTypeService.Get(device.SerialNumber);

                Log.Info($"Configuring stream storage for {device.SerialNumber} using {nvrDevice}.");

                // The credential generated in the stream storage description is added to the
                // camera as an Admin user.
                await deviceUserService.AddOrUpdateUserAsync(device, streamStorageInfo.Credential, UserGroup.Admin, ct);

                await nvrExternalDeviceEventApiService.TryEnableEventsAsync(nvrDevice, device.SerialNumber, ct);

                // Every camera sharing the device's serial is handled, for example one per video
                // source. ToList fixes the set before any task starts. Cameras run concurrently,
                // but for each one the profiles are set before its action rules are installed. If
                // any task faults, awaiting WhenAll rethrows, and the catch below turns that into
                // false. With no matching camera, this step completes at once.
                await Task.WhenAll(
                    cameraService.Cameras
                        .Where(c => c.SerialNumber == device.SerialNumber)
                        .ToList()
                        .Select(async camera =>
                        {
                            await SetStreamProfileAsync(ct, camera, nvrDevice, productType);

                            await actionRuleInstallation.InstallAsync(camera, streamStorageInfo, ct);
                        })
                );

                // When the NVR offers disk management, the storage quota does not need to be updated.
                if (!await apiService.IsApiAvailableAsync(deviceFactory.Create(nvrSerialNumber), "disk-management", ct))
                {
                    // A failed quota update returns false after profiles, rules, user and events
                    // are already in place on the devices.
                    if (!await nvrQuotaService.UpdateQuotaAsync(selectableNvr.NvrDevice, ct))
                    {
                        Log.Warn($"Failed to update storage quota for {device.SerialNumber} on {nvrSerialNumber}.");
                        return false;
                    }
                }

                // If the storage description carries no IPv6 info, the null-conditional passes
                // null as the address.
                await ntpSettingsService.SetNtpServerAsync(new NtpParameter(device, productType, streamStorageInfo.NvrIpv6Info?.Ipv6Address), ct);


                // VMD installation comes last. An exception here still reaches the catch, so the
                // whole install reports false.
                await vmdService.InstallVmdAsync(device, ct);
                
                return true;
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception ex) when (ex.IsNotFatal())
#pragma warning restore CA1031 // Do not catch general exception types
            {
                // Exceptions judged fatal by IsNotFatal skip this handler and propagate to the
                // caller.
                Log.Warn($"Failed to configure storage for {device.SerialNumber} on {nvrSerialNumber}. {ex}.");
                return false;
            }
        }

        /// <summary>
        /// Existing NVR profiles for the camera are cleared first, so they are replaced rather than
        /// duplicated. The camera's profiles for its video source are then adapted concurrently
        /// with ProductType.PritaRo and the camera's own product type. They are created on the NVR
        /// as one batch, and WhenAll keeps source order, so three profiles read yield three adapted
        /// profiles in the same order.
        /// </summary>
        private async Task SetStreamProfileAsync(CancellationToken ct, Camera camera, Device nvrDevice, ProductType productType)
        {
            await TryRemoveStreamProfilesAsync(nvrDevice, camera, ct);

            var result = (await Task.WhenAll((await streamProfileService.GetStreamProfilesAsync(camera.Device, camera.VideoSourceIndex, ct))
                    .Select(p => streamProfileBuilderService.UpdateProfileWithProductSpecificParametersAsync(camera.SerialNumber, ProductType.PritaRo, productType, p))))
                    .ToArray();

            await streamProfileService.CreateStreamProfilesAsync(nvrDevice, result.ToImmutableArray(), ct);
        }

        /// <summary>
        /// Only VapixException is tolerated, and NoContactException is rethrown, matching the
        /// exception documented on UninstallAsync. Other exception types also propagate.
        /// </summary>
        private async Task TryRemoveActionRulesAsync(Device device, SerialNumber forDevice, CancellationToken ct)
        {
            try
            {
                await actionRuleService.RemoveAllAccActionRulesOnDeviceAsync(device, forDevice, ct);
            }
            catch (VapixException ex) when (ex is not NoContactException)
            {
                Log.Warn($"Failed to remove action rules for {device}. {ex}");
            }
        }

        /// <summary>
        /// Same tolerance as for action rules. During installation, a NoContactException escaping
        /// here reaches InstallAsync's catch and yields false.
        /// </summary>
        private async Task TryRemoveStreamProfilesAsync(Device nvrDevice, Camera camera, CancellationToken ct)
        {
            try
            {
                await streamProfilesConfigurationService.RemoveStreamProfilesAsync(nvrDevice, camera, ct);
            }
            catch (VapixException ex) when (ex is not NoContactException)
            {
                Log.Warn($"Failed to remove stream profiles on {nvrDevice} for {camera}. {ex}");
            }
        }
    }
}
