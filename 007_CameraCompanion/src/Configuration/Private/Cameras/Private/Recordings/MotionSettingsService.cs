/*
 * Builds the record configurations for a motion-type recording from the profile dialog, then hands
 * them to the base class to write. UpdateRecordConfigurationAsync first builds the list in
 * BuildMotionConfigurationsAsync. That step reads the camera's current configurations, the
 * selected storage, and the dialog's schedules and stream profile. The list always starts with the
 * new motion entry. It gains a rewritten continuous entry only when schedules or the stream
 * profile changed, and UpdateRecordConfigurationsAsync then writes the entries in list order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ActionRules;
using CameraCompanion.Devices.Api;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.ActionRules.RecordingGroups;
using CameraCompanion.Recordings.Profiles;
using CameraCompanion.Recordings.Schedules;
using Telvonex.Core.Logging;
using System.Threading;
using Telvonex.Vapix;
using Telvonex.Vapix.ActionRules;

namespace CameraCompanion.Configuration.Private.Cameras.Private.Recordings
{
  internal class MotionSettingsService : RecordingSettingsService, IMotionSettingsService
  {
    private readonly ISelectedStorageService selectedStorageService;
    private readonly IRecordConfigurationService recordConfigurationService;
    private readonly IDefaultStreamProfileService defaultStreamProfileService;
    private readonly IApiService apiService;
    private readonly IDeviceFactory deviceFactory;

    public MotionSettingsService(
      ISelectedStorageService selectedStorageService,
      IRecordConfigurationService recordConfigurationService,
      IActionRuleService actionRuleService,
      IDefaultStreamProfileService defaultStreamProfileService,
      IApiService apiService,
      IDeviceFactory deviceFactory,
      IStreamProfileBuilderService streamProfileBuilderService,
      IScheduledRecordingService scheduledRecordingService,
      IStreamProfileService streamProfileService,
      IProductTypeService productTypeService)
      : base(actionRuleService, streamProfileBuilderService, scheduledRecordingService, streamProfileService, productTypeService, deviceFactory)
    {
      this.selectedStorageService = selectedStorageService;
      this.recordConfigurationService = recordConfigurationService;
      this.defaultStreamProfileService = defaultStreamProfileService;
      this.apiService = apiService;
      this.deviceFactory = deviceFactory;
    }

    /// <summary>
    /// Building must finish first, since the write step needs the complete list.
    /// </summary>
    public async Task UpdateRecordConfigurationAsync(Camera camera, IProfileDialogViewModel profileDialogViewModel)
    {
      Parameter.RequiresNotNull(camera);
      Parameter.RequiresNotNull(profileDialogViewModel);
      RecordingType newRecordingType = profileDialogViewModel.SelectedRecordingType;
      IList<CameraRecordConfiguration> motionConfigurations = await this.BuildMotionConfigurationsAsync(profileDialogViewModel, camera, newRecordingType);
      await this.UpdateRecordConfigurationsAsync(motionConfigurations, camera, profileDialogViewModel);
    }

    private async Task<List<CameraRecordConfiguration>> BuildMotionConfigurationsAsync(
      IProfileDialogViewModel profileDialogViewModel,
      Camera camera,
      RecordingType newRecordingType)
    {
      IList<CameraRecordConfiguration> source = await this.recordConfigurationService.GetCameraRecordConfigurationsAsync(camera);
      CameraRecordConfiguration continuousConfiguration = source.FirstOrDefault<CameraRecordConfiguration>((System.Func<CameraRecordConfiguration, bool>) (c => c.RecordingType == RecordingType.Continuous));
      // Takes the first stored entry whose type counts as motion or custom. Its conditions and
      // enabled action rule names carry into both new entries, and a null here leaves them null.
      CameraRecordConfiguration motionConfiguration = source.FirstOrDefault<CameraRecordConfiguration>((System.Func<CameraRecordConfiguration, bool>) (c => c.RecordingType.IsMotionOrCustomType()));
      IEnumerable<EventDescription> source1 = motionConfiguration?.ConditionDescriptions;
      // Schedule ids are kept only when the schedules box is checked. When it is unchecked, the
      // motion entry is saved with an empty id list.
      IList<string> ids = profileDialogViewModel.IsSchedulesChecked ? (IList<string>) profileDialogViewModel.ActiveScheduleIds.ToList<string>() : (IList<string>) new List<string>();
      IList<WeeklySchedule> schedules = (IList<WeeklySchedule>) profileDialogViewModel.Schedules.ToList<WeeklySchedule>();
      IList<EventDescription> descriptions = source1 != null ? (IList<EventDescription>) source1.ToList<EventDescription>() : (IList<EventDescription>) null;
      IStorage storage = await this.selectedStorageService.GetSelectedStorageAsync(camera.Id);
      StreamProfileQuality streamProfileQuality = this.defaultStreamProfileService.GetStreamProfileQuality(profileDialogViewModel.StreamProfile.Name);
      Device device = this.deviceFactory.Create(profileDialogViewModel.SerialNumber);
      RecordingGroupId? recordingGroupId = new RecordingGroupId?();
      // True when the dialog targets a device other than the camera itself. Only then is that
      // device asked about the recording-group API, and only a yes gives the motion entry a
      // recording group id; otherwise the id stays null.
      bool checkNvr = profileDialogViewModel.SerialNumber != camera.SerialNumber;
      if (checkNvr)
      {
        checkNvr = await this.apiService.IsApiAvailableAsync(device, "recording-group", new CancellationToken());
      }
      if (checkNvr)
        recordingGroupId = new RecordingGroupId?(RecordingGroupId.Create(camera, streamProfileQuality, RecordingMode.Motion));
      List<CameraRecordConfiguration> cameraRecordConfigurationList = new List<CameraRecordConfiguration>();
      // Alias of the list that is returned, so both Adds below land in one list.
      List<CameraRecordConfiguration> recordConfigurations = cameraRecordConfigurationList;
      // The motion entry is always saved enabled, with the dialog's type and stream profile. Its
      // disk id comes from the selected storage, or is null when no storage is selected.
      CameraRecordConfiguration recordConfiguration = new CameraRecordConfiguration(profileDialogViewModel.SerialNumber, newRecordingType, profileDialogViewModel.StreamProfile, storage?.VapixDiskId, true, schedules, ids, descriptions, motionConfiguration?.EnabledActionRuleNames, recordingGroupId);
      recordConfigurations.Add(recordConfiguration);
      StreamProfile newStreamProfile;
      // newStreamProfile is the high or low profile picked by name against the current continuous
      // profile. A change means its frame rate or resolution differs.
      bool changeStreamProfile = RecordingSettingsService.HasStreamProfileBeenModified(profileDialogViewModel, continuousConfiguration?.StreamProfile, out newStreamProfile);
      // The continuous entry joins the list only when schedules were edited or its profile
      // changed.
      if (profileDialogViewModel.IsSchedulesUpdated || changeStreamProfile)
      {
        // Maps the continuous entry's schedule ids through the dialog's edits, so a replaced
        // schedule stays active for continuous recording too.
        IEnumerable<string> ids1 = RecordingSettingsService.ReplaceActiveScheduleIds(continuousConfiguration?.ActiveScheduleIds, profileDialogViewModel.EditedSchedules);
        // Keeps the continuous entry's enabled flag and recording group id, defaulting to disabled
        // when none existed. It takes the motion entry's conditions and action rule names.
        cameraRecordConfigurationList.Add(new CameraRecordConfiguration(profileDialogViewModel.SerialNumber, RecordingType.Continuous, newStreamProfile, storage?.VapixDiskId, continuousConfiguration?.IsEnabled ?? false, schedules, ids1.ToList<string>(), descriptions, motionConfiguration?.EnabledActionRuleNames, continuousConfiguration?.RecordingGroupId));
      }
      return cameraRecordConfigurationList;
    }
  }
}
