/*
 * Builds the recording configurations that turn on continuous recording for a camera and passes
 * them to the inherited UpdateRecordConfigurationsAsync. The camera's existing configurations are
 * read first. The old continuous configuration supplies the conditions and enabled action rule
 * names. The old motion or custom configuration is carried over when the schedules or its stream
 * profile changed. The profile dialog supplies the serial number, stream profile and schedules,
 * and the camera's selected storage supplies the disk id.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ActionRules;
using CameraCompanion.Devices.Api;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.ActionRules.RecordingGroups;
using CameraCompanion.Recordings.Profiles;
using CameraCompanion.Recordings.Schedules;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Configuration.Private.Cameras.Private.Recordings {

    /// <summary>
    /// The action rule, stream profile, schedule and product type services reach this class only
    /// through the base constructor; the fields below are the extra services this subclass uses
    /// itself.
    /// </summary>
    internal class ContinuousSettingsService : RecordingSettingsService, IContinuousSettingsService {
        private readonly ISelectedStorageService selectedStorageService;
        private readonly IRecordConfigurationService recordConfigurationService;
        private readonly IDefaultStreamProfileService defaultStreamProfileService;
        private readonly IApiService apiService;
        private readonly IDeviceFactory deviceFactory;

        public ContinuousSettingsService(Devices.Storage.ISelectedStorageService selectedStorageService, IRecordConfigurationService recordConfigurationService, IActionRuleService actionRuleService, IDefaultStreamProfileService defaultStreamProfileService, IApiService apiService, IDeviceFactory deviceFactory, Media.StreamProfiles.IStreamProfileBuilderService streamProfileBuilderService, CameraCompanion.Recordings.Schedules.IScheduledRecordingService scheduledRecordingService, IStreamProfileService streamProfileService, IProductTypeService productTypeService) 
            : base(actionRuleService, streamProfileBuilderService, scheduledRecordingService, streamProfileService, productTypeService, deviceFactory) {
            this.selectedStorageService = selectedStorageService;
            this.recordConfigurationService = recordConfigurationService;
            this.defaultStreamProfileService = defaultStreamProfileService;
            this.apiService = apiService;
            this.deviceFactory = deviceFactory;
        }

        /// <summary>
        /// Both arguments are checked for null first, and the whole list is built before
        /// UpdateRecordConfigurationsAsync is called, so a failure while building means nothing is
        /// passed on for update.
        /// </summary>
        public async Task UpdateRecordConfigurationAsync(Camera camera, IProfileDialogViewModel profileDialogViewModel) {
            Parameter.RequiresNotNull(camera);
            Parameter.RequiresNotNull(profileDialogViewModel);

            var recordConfigurations = await BuildContinuousConfigurationsAsync(profileDialogViewModel, camera);
            await UpdateRecordConfigurationsAsync(recordConfigurations, camera, profileDialogViewModel);
        }

        private async Task<List<CameraRecordConfiguration>> BuildContinuousConfigurationsAsync(IProfileDialogViewModel profileDialogViewModel, Camera camera) {
            // Build new cameraRecordConfiguration
            var cameraRecordConfigurations = await recordConfigurationService.GetCameraRecordConfigurationsAsync(camera);
            // Only the first match of each kind is used, and each is null when the camera has
            // none, which is why every later use goes through ?. or ??.
            var oldContinuousConfiguration = cameraRecordConfigurations.FirstOrDefault(c => c.RecordingType == RecordingType.Continuous);
            var oldMotionConfiguration = cameraRecordConfigurations.FirstOrDefault(c => c.RecordingType.IsMotionOrCustomType());
            var oldConditions = oldContinuousConfiguration?.ConditionDescriptions;

            // With schedules unchecked the continuous configuration gets an empty active list
            // rather than null, while the full Schedules list is still passed.
            var activeSchedules = profileDialogViewModel.IsSchedulesChecked ? profileDialogViewModel.ActiveScheduleIds.ToList() : new List<string>();
            var schedules = profileDialogViewModel.Schedules.ToList();
            // Conditions come from the old continuous configuration and stay null when there was
            // none. The motion configuration below keeps its own conditions.
            var conditions = oldConditions?.ToList();
            var selectedQuality = defaultStreamProfileService.GetStreamProfileQuality(profileDialogViewModel.StreamProfile.Name);
            // The quality above and this device serve only to decide and build the recording group
            // id below; the device is the one named in the dialog, which may differ from the
            // camera.
            var streamDevice = deviceFactory.Create(profileDialogViewModel.SerialNumber);

            RecordingGroupId? recordingGroupId = null;
            // A recording group is set only when the stream comes from another device than the
            // camera and that device reports the recording-group API; the && skips the API query
            // when the serial numbers match, leaving the id null.
            if (profileDialogViewModel.SerialNumber != camera.SerialNumber && await apiService.IsApiAvailableAsync(streamDevice, "recording-group", CancellationToken.None)) {
                recordingGroupId = RecordingGroupId.Create(camera, selectedQuality, RecordingMode.Continuous);
            }
            // A null storage gives a null disk id in both configurations below.
            var storage = await selectedStorageService.GetSelectedStorageAsync(camera.Id);

            var cameraRecordConfig = new List<CameraRecordConfiguration>();
            // The continuous configuration is always added first and always enabled.
            cameraRecordConfig.Add(new CameraRecordConfiguration(
                profileDialogViewModel.SerialNumber,
                RecordingType.Continuous,
                profileDialogViewModel.StreamProfile,
                storage?.VapixDiskId,
                isEnabled: true,
                schedules,
                activeSchedules,
                conditions,
                oldContinuousConfiguration?.EnabledActionRuleNames,
                recordingGroupId
                ));

            // The single | evaluates HasStreamProfileBeenModified even when IsSchedulesUpdated is
            // true, so the out streamProfile is always assigned before it is used below; with ||
            // the compiler would reject that use.
            if (profileDialogViewModel.IsSchedulesUpdated | HasStreamProfileBeenModified(profileDialogViewModel, oldMotionConfiguration?.StreamProfile, out var streamProfile)) {
                var activeScheduleIds = ReplaceActiveScheduleIds(oldMotionConfiguration?.ActiveScheduleIds, profileDialogViewModel.EditedSchedules).ToList();

                // Without an old motion configuration this one is created as a disabled Vmd
                // configuration with no conditions, action rules or recording group.
                cameraRecordConfig.Add(new CameraRecordConfiguration(
                    profileDialogViewModel.SerialNumber,
                    oldMotionConfiguration?.RecordingType ?? RecordingType.Vmd,
                    streamProfile,
                    storage?.VapixDiskId,
                    isEnabled: oldMotionConfiguration?.IsEnabled ?? false,
                    schedules,
                    activeScheduleIds,
                    oldMotionConfiguration?.ConditionDescriptions?.ToList(),
                    oldMotionConfiguration?.EnabledActionRuleNames,
                    oldMotionConfiguration?.RecordingGroupId
                    ));
            }
            // Holds one entry, or two when the motion configuration was rebuilt.
            return cameraRecordConfig;
        }
    }
}
