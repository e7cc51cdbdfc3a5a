/*
 * Gathers what the video settings dialog needs for a camera and then applies the chosen high and
 * low stream profiles. Reading pulls both profiles, the selected storage, multi-stream capability
 * and state, resolutions and device info into one parameters object. Applying branches on whether
 * the profiles are held by the camera itself or by another device whose serial number the dialog
 * returns. In the remote case it queues a synchronize, profile-and-rule write and refresh sequence
 * on that device, plus a parallel sequence on the camera that ends by waiting for the device
 * sequence. PerformChangesAsync is the shared step that writes the profiles and rewrites action
 * rules on the target device.
 */
namespace CameraCompanion.Recordings.Profiles.Settings
{
    using System;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using CameraCompanion.Cameras;
    using CameraCompanion.Configuration.Operations;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.ActionRules;
    using CameraCompanion.Devices.Refresh;
    using CameraCompanion.Devices.Storage;
    using CameraCompanion.Media.StreamProfiles;
    using CameraCompanion.Media.StreamProfiles.Resolutions;
    using CameraCompanion.Recordings.ActionRules;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Vapix.ActionRules;
    using global::Common;
    using Devices.Cache;

    internal class VideoSettingsDialogService : IVideoSettingsDialogService
    {
        private readonly IActionRuleService actionRuleService;
        private readonly IStreamProfileService streamProfileService;
        private readonly IStreamProfileHelper streamProfileHelper;
        private readonly IConfigurationService configurationService;
        private readonly IResolutionsService resolutionsService;
        private readonly IRecordActionRuleCacheService recordActionRuleCacheService;
        private readonly ISelectedStorageService selectedStorageService;
        private readonly IActionRuleFilterer actionRuleFilterer;
        private readonly IRefreshDeviceOperation refreshDeviceOperation;
        private readonly IRefreshCameraOperation refreshCameraOperation;
        private readonly IStreamProfileBuilderService streamProfileBuilderService;
        private readonly IProductTypeService productTypeService;
        private readonly IDeviceInfoCache deviceInfoCache;
        /// <summary>
        /// Builds a synchronize operation for a pair of serial numbers (target device, camera);
        /// ApplyDialogChangesAsync creates a fresh one on each remote apply.
        /// </summary>
        private readonly Func<SynchronizeOperationParameters, ISynchronizeOperation> synchronizeOperationProvider;

        public VideoSettingsDialogService(
            IActionRuleService actionRuleService,
            IStreamProfileService streamProfileService,
            IStreamProfileHelper streamProfileHelper,
            IConfigurationService configurationService,
            IResolutionsService resolutionsService,
            IRecordActionRuleCacheService recordActionRuleCacheService,
            ISelectedStorageService selectedStorageService,
            IActionRuleFilterer actionRuleFilterer,
            IRefreshDeviceOperation refreshDeviceOperation,
            IRefreshCameraOperation refreshCameraOperation,
            IStreamProfileBuilderService streamProfileBuilderService,
            IProductTypeService productTypeService,
            IDeviceInfoCache deviceInfoCache,
            Func<SynchronizeOperationParameters, ISynchronizeOperation> synchronizeOperationProvider)
        {
            this.actionRuleService = actionRuleService;
            this.streamProfileService = streamProfileService;
            this.streamProfileHelper = streamProfileHelper;
            this.configurationService = configurationService;
            this.resolutionsService = resolutionsService;
            this.recordActionRuleCacheService = recordActionRuleCacheService;
            this.selectedStorageService = selectedStorageService;
            this.actionRuleFilterer = actionRuleFilterer;
            this.refreshDeviceOperation = refreshDeviceOperation;
            this.refreshCameraOperation = refreshCameraOperation;
            this.streamProfileBuilderService = streamProfileBuilderService;
            this.productTypeService = productTypeService;
            this.deviceInfoCache = deviceInfoCache;
            this.synchronizeOperationProvider = synchronizeOperationProvider;
        }

        public async Task<VideoSettingsDialogParameters> GetVideoSettingsDialogParametersAsync(
            Camera camera,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera);

            // Cached resolutions for the device are cleared first, so the resolution list and
            // multi-stream check below are fetched fresh.
            resolutionsService.ClearCache(camera.Device);
            StreamProfile highDeviceStreamProfile = await streamProfileHelper.GetHighStreamProfileAsync(
                camera,
                ct).ConfigureAwait(false);
            StreamProfile lowDeviceStreamProfile = await streamProfileHelper.GetLowStreamProfileAsync(
                camera,
                ct).ConfigureAwait(false);
            
            // The dialog needs both profiles; if either is missing, the method logs which one and
            // returns null instead of throwing, so callers must handle a null result.
            if (highDeviceStreamProfile == null || lowDeviceStreamProfile == null)
            {
                Log.Warn($"High and or low stream profile is missing: " +
                         $"High present:{highDeviceStreamProfile != null}, " +
                         $"low present: {lowDeviceStreamProfile != null}");
                return null;
            }

            IStorage selectedStorage = await selectedStorageService.GetSelectedStorageAsync(camera.Id).ConfigureAwait(false);

            // Multi-stream counts as supported only when a storage is selected and the resolution
            // is high enough; with no storage the resolution check is skipped by short-circuit
            // evaluation.
            bool isMultiStreamSupported = selectedStorage != null && await 
                resolutionsService.HasHighEnoughResolutionForMultiStreamAsync(camera, CancellationToken.None).ConfigureAwait(false);
            // This reflects whether the cached record rules already include the optimized rule,
            // independent of the supported flag above.
            bool isMultiStreamEnabled = await 
                recordActionRuleCacheService.HasOptimizedActionRuleAsync(camera).ConfigureAwait(false);
            var resolutions = await resolutionsService.GetResolutionsAsync(camera, CancellationToken.None).ConfigureAwait(false);
            DeviceInfo deviceInfo = await deviceInfoCache.GetDeviceInfoAsync(camera.Device).ConfigureAwait(false);
            // The flag is the negation of IsMiniCamera, so it is true for hardware ids that
            // IsMiniCamera does not match.
            bool showMiniCameraNotification = !HardwareSupport.IsMiniCamera(deviceInfo.HardwareId);

            // The first argument names the device that holds the profiles: the storage's NvrSerial
            // when the selected storage is a StreamStorage, otherwise the camera's own serial.
            // ApplyDialogChangesAsync later compares this value with the camera serial to pick its
            // path.
            return new VideoSettingsDialogParameters(
                selectedStorage is StreamStorage streamStorage ? streamStorage.NvrSerial : camera.SerialNumber,
                camera,
                highDeviceStreamProfile,
                lowDeviceStreamProfile,
                resolutions,
                isMultiStreamSupported,
                isMultiStreamEnabled,
                showMiniCameraNotification);
        }

        public async Task ApplyDialogChangesAsync(
            Camera camera,
            SerialNumber onDeviceSerialNumber,
            StreamProfile newHighProfile,
            StreamProfile newLowProfile)
        {
            Parameter.RequiresNotNull(camera);
            // The serial number is cast to string so the whitespace check can be applied to it.
            Parameter.RequiresNotNullOrWhiteSpace((string)onDeviceSerialNumber);
            Parameter.RequiresNotNull(newHighProfile);
            Parameter.RequiresNotNull(newLowProfile);

            // Computed once before either path; this capability result is what PerformChangesAsync
            // receives as its isMultiStreamingEnabled argument.
            var isMultiStreamingSupported = await resolutionsService.HasHighEnoughResolutionForMultiStreamAsync(camera, CancellationToken.None);
            
            // The profiles are held by a different device than the camera, so that device and the
            // camera are configured in two coordinated sequences.
            if (onDeviceSerialNumber != camera.SerialNumber)
            {
                // One synchronize operation instance is shared: it runs first in the device
                // sequence and again, against the camera's device, first in the camera sequence.
                ISynchronizeOperation synchronizeOperation =
                    synchronizeOperationProvider.Invoke(
                        new SynchronizeOperationParameters(onDeviceSerialNumber, camera.SerialNumber));

                // Device sequence order: synchronize, write profiles and action rules on the
                // target device, then refresh it.
                var deviceOperations = new IDeviceOperation[]
                {
                    synchronizeOperation,
                    new DeviceOperation((onDevice, _) => 
                        PerformChangesAsync(
                            onDevice,
                            camera,
                            newHighProfile,
                            newLowProfile,
                            isMultiStreamingSupported)),
                    refreshDeviceOperation,
                };

                // Started without awaiting so the camera sequence can be queued alongside it and
                // wait on it.
                Task deviceTask = configurationService.ConfigureDeviceAsync(
                    onDeviceSerialNumber, 
                    deviceOperations);

                // Camera sequence: synchronize, write the profiles directly to the camera's
                // device, refresh the camera, then wait for the device task, so the camera
                // configuration does not finish before the device configuration.
                var cameraOperations = new ICameraOperation[]
                {
                    new CameraOperation((c,ct) => synchronizeOperation.RunAsync(c.Device, ct)),
                    new CameraOperation((c,_) => UpdateCameraStreamProfilesAsync(c, newHighProfile, newLowProfile)),
                    refreshCameraOperation,
                    new WaitOperation(() => deviceTask),
                };

                Task cameraTask = configurationService.ConfigureCameraAsync(
                    camera,
                    cameraOperations);

                // Awaits both sequences; an exception from either surfaces here.
                await Task.WhenAll(deviceTask, cameraTask);
            }
            else
            {
                // The camera holds its own profiles, so a single camera sequence writes profiles
                // and rules on camera.Device and then refreshes; no synchronization step is
                // queued.
                var operation = new ICameraOperation[]
                {
                    new CameraOperation((c,ct) => PerformChangesAsync(c.Device, camera, newHighProfile, newLowProfile, isMultiStreamingSupported)),
                    refreshCameraOperation
                };

                await configurationService.ConfigureCameraAsync(camera,  operation);   
            }
        }

        /// <summary>
        /// Writes the high profile and then the low profile to the camera's own device one after
        /// the other, without the product-specific adjustment that PerformChangesAsync applies.
        /// </summary>
        private async Task UpdateCameraStreamProfilesAsync(Camera camera, StreamProfile newHighProfile, StreamProfile newLowProfile)
        {
            await streamProfileService.UpdateStreamProfileAsync(
                camera.Device,
                newHighProfile,
                CancellationToken.None).ConfigureAwait(false);

            await streamProfileService.UpdateStreamProfileAsync(
                camera.Device,
                newLowProfile,
                CancellationToken.None).ConfigureAwait(false);
        }

        /// <summary>
        /// Writes both profiles to the target device, adds or updates the optimized record rule,
        /// then re-sends the continuous and motion rules for this camera; the steps run in that
        /// order.
        /// </summary>
        private async Task PerformChangesAsync(
            Device onDevice,
            Camera camera,
            StreamProfile newHighProfile,
            StreamProfile newLowProfile,
            bool isMultiStreamingEnabled)
        {
            // When the target device is not the camera, each profile is adjusted using the
            // target's and the camera's product types before writing; the parameters are
            // reassigned, so the rest of the method uses the adjusted profiles.
            if (onDevice.SerialNumber != camera.SerialNumber)
            {
                var profileProductType = productTypeService.Get(onDevice.SerialNumber);
                var cameraProductType = productTypeService.Get(camera.SerialNumber);

                newHighProfile = await streamProfileBuilderService.UpdateProfileWithProductSpecificParametersAsync(camera.SerialNumber, profileProductType, cameraProductType, newHighProfile).ConfigureAwait(false);
                newLowProfile = await streamProfileBuilderService.UpdateProfileWithProductSpecificParametersAsync(camera.SerialNumber, profileProductType, cameraProductType, newLowProfile).ConfigureAwait(false);
            }

            // The high and low writes run concurrently; both are started before the WhenAll below.
            Task highProfileTask = streamProfileService.UpdateStreamProfileAsync(
                onDevice ,
                newHighProfile,
                CancellationToken.None);

            Task lowProfileTask = streamProfileService.UpdateStreamProfileAsync(
                onDevice,
                newLowProfile,
                CancellationToken.None);

            await Task.WhenAll(highProfileTask, lowProfileTask).ConfigureAwait(false);
            
            // Cached action rules come grouped per device; only the group whose serial matches the
            // target device is used.
            var deviceActionRules = await 
                recordActionRuleCacheService.GetActionRulesAsync(camera).ConfigureAwait(false);

            // If no group matches, or its list is null, an empty list is used so the following
            // steps still run.
            IImmutableList<ActionRule> actionRules = deviceActionRules
                .FirstOrDefault(d => d.SerialNumber == onDevice.SerialNumber)?
                .ActionRules ?? ImmutableArray<ActionRule>.Empty;

            // Adds or updates the optimized rule on the target device, passing the multi-stream
            // flag and the existing rules for that device.
            await actionRuleService.AddOrUpdateOptimizedActionRuleAsync(
                onDevice,
                camera,
                isMultiStreamingEnabled,
                actionRules,
                CancellationToken.None).ConfigureAwait(false);

            // Each of these returns a predicate bound to the camera's serial and video source
            // index, used in the filter below.
            var isContinuous = actionRuleFilterer.IsContinuous(camera.SerialNumber, camera.VideoSourceIndex);
            var isMotion = actionRuleFilterer.IsMotion(camera.SerialNumber, camera.VideoSourceIndex);

            // Keeps only cached rules that are continuous or motion rules for this camera and
            // source. For example, if the group holds a continuous rule for this camera, a motion
            // rule for it and a rule for another camera, only the first two are sent. The list was
            // read before the optimized rule call, so it does not reflect that call's changes.
            var updatedRules = actionRules
                .Where(a => isContinuous(a) || isMotion(a))
                .ToImmutableArray();

            await actionRuleService.UpdateActionRulesAsync(
                onDevice,
                updatedRules,
                CancellationToken.None).ConfigureAwait(false);
        }
    }
}
