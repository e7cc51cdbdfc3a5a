/*
 * Installs the recording setup for one camera on the device that stores its recordings. That
 * device is the camera itself or, for stream storage, a recorder created from its serial number.
 * Existing recording action rules for the camera are listed first and parsed into scheduled record
 * configurations, and the result decides the next step. With no configurations, a fresh motion and
 * continuous setup is written. If every configuration already points at the target storage,
 * nothing changes. Otherwise the existing configurations are repointed to the new storage id.
 */
namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    using System.Collections.Immutable;
    using System.Threading;
    using Telvonex.Core;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Vapix;
    using Telvonex.Vapix.ActionRules;
    using Cameras;
    using Devices;
    using Devices.ActionRules;
    using Devices.Api;
    using Devices.Storage;
    using Media.StreamProfiles;
    using Media.StreamProfiles.Resolutions;
    using Recordings;
    using Recordings.ActionRules;
    using Recordings.ActionRules.RecordingGroups;
    using Recordings.Schedules;
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    internal sealed class ActionRuleInstallation : IActionRuleInstallation
    {
        private readonly IScheduledRecordingService scheduledRecordingService;
        private readonly IActionRuleService actionRuleService;
        private readonly IDefaultRecordConfigurationService defaultRecordConfigurationService;
        private readonly IDeviceFactory deviceFactory;
        private readonly IRecordingGroupService recordingGroupService;
        private readonly IApiService apiService;
        private readonly IResolutionsService resolutionsService;

        public ActionRuleInstallation(
                IScheduledRecordingService scheduledRecordingService,
                IActionRuleService actionRuleService,
                IDefaultRecordConfigurationService defaultRecordConfigurationService,
                IDeviceFactory deviceFactory,
                IRecordingGroupService recordingGroupService,
                IApiService apiService,
                IResolutionsService resolutionsService)
        {
            this.scheduledRecordingService = scheduledRecordingService;
            this.actionRuleService = actionRuleService;
            this.defaultRecordConfigurationService = defaultRecordConfigurationService;
            this.deviceFactory = deviceFactory;
            this.recordingGroupService = recordingGroupService;
            this.apiService = apiService;
            this.resolutionsService = resolutionsService;
        }

        /// <summary>
        /// Storage that is not UsableStorageInformation ends the install quietly with nothing
        /// written. Unlike the disk-id overload, this one does not catch VapixException, so such
        /// failures reach the caller without a log entry here.
        /// </summary>
        public async Task InstallAsync(Camera camera, IStorageInformation storageInformation, CancellationToken ct)
        {
            camera.RequiresNotNull();

            if (storageInformation is not UsableStorageInformation usableInfo) {
                return;
            }

            // Rules are read from the device that holds the recordings and filtered by the
            // camera's serial number. Retention days come only from StreamStorageInfo and are null
            // for other usable storage.
            IImmutableList<ActionRule> actionRules = await GetActionRulesAsync(camera.Device, storageInformation, ct);
            Device device = GetStorageDevice(storageInformation, camera);
            await ConfigureActionRuleAsync(device, camera, usableInfo.DiskId, actionRules, (storageInformation as StreamStorageInfo)?.RetentionTimeInDays, ct);
        }

        /// <summary>
        /// Reads rules straight from the camera's own device and passes no retention time. This
        /// suits storage that sits on the camera, addressed by disk id.
        /// </summary>
        public async Task InstallAsync(Camera camera, string diskId, CancellationToken ct)
        {
            camera.RequiresNotNull();
            diskId.RequiresNotNullOrWhiteSpace();

            try {
                IImmutableList<ActionRule> actionRules =
                        await this.actionRuleService.ListAllRecordingActionRulesOnDeviceAsync(camera.Device, camera.SerialNumber, ct);
                await ConfigureActionRuleAsync(camera.Device, camera, diskId, actionRules, default, ct);

            } catch (VapixException ex) {
                // The failure is logged and then rethrown, so the caller still sees the
                // VapixException.
                Log.Warn($"Could not set the record configuration on {camera}. Message: {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// Chooses one of three outcomes from the parsed configurations. Example: configurations on
        /// storage "A" and "B" with target "A" are not all equal, so both are rewritten to "A",
        /// including the one that already matched.
        /// </summary>
        private async Task ConfigureActionRuleAsync(
                Device onDevice,
                Camera camera,
                string storageId,
                IImmutableList<ActionRule> actionRules,
                int? retentionTimeInDays,
                CancellationToken ct)
        {

            // The parse uses the camera's serial number and video source index, so rules for other
            // cameras or channels on a shared recorder are left out.
            IImmutableList<ScheduledRecordConfiguration> existingScheduledRecordConfigurations =
                    this.scheduledRecordingService.ParseToRecordConfigurations(
                            camera.Device.SerialNumber,
                            actionRules,
                            camera.VideoSourceIndex);

            if (existingScheduledRecordConfigurations.IsEmpty()) {
                Log.Info($"Configuring record configuration(s) on {camera}");
                await ConfigureForRecordingAsync(onDevice, camera, storageId, retentionTimeInDays, ct);
                return;
            }

            if (existingScheduledRecordConfigurations.All(s => s.StorageId == storageId)) {
                Log.Info($"Record configuration(s) on {camera} are up-to-date, no changes required.");
                return;
            }

            Log.Info($"Record configuration(s) previously set on {camera}, but storage changed. Updating configuration(s).");

            // All updates run at once. Task.WhenAll waits for each of them, then faults if any
            // failed, so a partial update can remain on the device.
            await Task.WhenAll(existingScheduledRecordConfigurations
                    .Select(existing => existing.With(storageId))
                    .Select(updatedConfiguration => this.scheduledRecordingService.SetRecordConfigurationAsync(onDevice, camera, updatedConfiguration, true, ct)));

            Log.Info($"Recording is configured on device {camera}");
        }

        /// <summary>
        /// Builds a new recording setup: optional recording groups, then motion and continuous
        /// default configurations at high quality, then an optional optimized rule.
        /// </summary>
        private async Task ConfigureForRecordingAsync(Device onDevice, Camera camera, string storageId, int? retentionTimeInDays, CancellationToken ct)
        {
            // The recording-group API is queried only when the storage device's serial differs
            // from the camera's, which means a separate recorder. A camera recording to itself
            // never asks for it.
            bool hasRecordingGroupsApi = onDevice.SerialNumber != camera.SerialNumber;
            if (hasRecordingGroupsApi) {
                hasRecordingGroupsApi = await this.apiService.IsApiAvailableAsync(onDevice, "recording-group", ct);
            }

            if (hasRecordingGroupsApi) {
                await this.recordingGroupService.AddOrUpdateRecordingGroupsAsync(onDevice, camera, retentionTimeInDays, ct);
            }

            await this.defaultRecordConfigurationService.SetConfigurationAsync(
                    onDevice, camera, storageId, false, StreamProfileQuality.High, RecordingMode.Motion, ct);
            await this.defaultRecordConfigurationService.SetConfigurationAsync(
                    onDevice, camera, storageId, true, StreamProfileQuality.High, RecordingMode.Continuous, ct);
            // The rule list is fetched again here, after both configurations are written, rather
            // than reusing the list read before them. It is passed to the optimized rule update.
            if (await this.resolutionsService.HasHighEnoughResolutionForMultiStreamAsync(camera, ct)) {
                IImmutableList<ActionRule> actionRuleEdges =
                        await this.actionRuleService.ListAllRecordingActionRulesOnDeviceAsync(onDevice, camera.SerialNumber, ct);
                await this.actionRuleService.AddOrUpdateOptimizedActionRuleAsync(onDevice, camera, true, actionRuleEdges, ct);
            }
        }

        /// <summary>
        /// Picks the device to query: the recorder named in StreamStorageInfo, otherwise the
        /// camera's device. The camera's serial number still filters the rules.
        /// </summary>
        private Task<IImmutableList<ActionRule>> GetActionRulesAsync(Device device, IStorageInformation storageInformation, CancellationToken ct)
        {
            Device nvrDevice;
            if (storageInformation is StreamStorageInfo cameraStorageInfo) {
                nvrDevice = this.deviceFactory.Create(cameraStorageInfo.NvrSerialNumber);
            } else {
                nvrDevice = device;
            }

            return this.actionRuleService.ListAllRecordingActionRulesOnDeviceAsync(nvrDevice, device.SerialNumber, ct);
        }

        private Device GetStorageDevice(IStorageInformation storageInformation, Camera camera)
        {
            if (storageInformation is StreamStorageInfo streamStorageInfo) {
                return this.deviceFactory.Create(streamStorageInfo.NvrSerialNumber);
            }

            return camera.Device;
        }
    }
}
