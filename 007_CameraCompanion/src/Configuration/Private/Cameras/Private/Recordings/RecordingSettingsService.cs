/*
 * Shared base for services that write record configurations and stream profiles to a camera, and
 * also to another device when the dialog targets one. UpdateRecordConfigurationsAsync first pushes
 * any stream profiles edited in the video settings dialog, then writes each record configuration
 * one after another. The static helpers let subclasses remap schedule ids after edits and detect
 * whether the chosen stream profile differs from the current one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ActionRules;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.Profiles;
using CameraCompanion.Recordings.Schedules;

namespace CameraCompanion.Configuration.Private.Cameras.Private.Recordings
{
  internal abstract class RecordingSettingsService
  {
    private readonly IActionRuleService actionRuleService;
    private readonly IScheduledRecordingService scheduledRecordingService;
    private readonly IStreamProfileBuilderService streamProfileBuilderService;
    private readonly IStreamProfileService streamProfileService;
    private readonly IProductTypeService productTypeService;
    private readonly IDeviceFactory deviceFactory;

    protected RecordingSettingsService(
      IActionRuleService actionRuleService,
      IStreamProfileBuilderService streamProfileBuilderService,
      IScheduledRecordingService scheduledRecordingService,
      IStreamProfileService streamProfileService,
      IProductTypeService productTypeService,
      IDeviceFactory deviceFactory)
    {
      this.actionRuleService = actionRuleService;
      this.streamProfileBuilderService = streamProfileBuilderService;
      this.productTypeService = productTypeService;
      this.deviceFactory = deviceFactory;
      this.scheduledRecordingService = scheduledRecordingService;
      this.streamProfileService = streamProfileService;
    }

    protected async Task UpdateRecordConfigurationsAsync(
      IList<CameraRecordConfiguration> recordConfigurations,
      Camera camera,
      IProfileDialogViewModel profileDialogViewModel)
    {
      Parameter.RequiresNotNull(recordConfigurations);
      Parameter.RequiresNotNull(camera);
      Parameter.RequiresNotNull(profileDialogViewModel);
      // Null when the video settings dialog was never opened or building the profiles failed.
      // Profile updates are then skipped, but the record configurations are still written.
      UpdateStreamProfileParameters param = RecordingSettingsService.BuildStreamProfileParameters(camera, profileDialogViewModel);
      if (param != null)
      {
        Log.Info((FormattableString) $"Updating stream profiles for camera {(object) camera}.");
        await this.UpdateProfilesAsync(param, new System.Threading.CancellationToken());
      }
      Log.Info((FormattableString) $"Setting recording configurations on camera {(object) camera}.");
      // Each configuration goes to the device for its own serial number. The calls are awaited in
      // order, so an exception from one leaves the later ones unwritten.
      foreach (CameraRecordConfiguration config in (IEnumerable<CameraRecordConfiguration>) recordConfigurations)
      {
        Device device = this.deviceFactory.Create(config.SerialNumber);
        ScheduledRecordConfiguration record = new ScheduledRecordConfiguration(config.RecordingType, config.StorageId, config.IsEnabled, config.StreamProfile.Name, config.ActiveScheduleIds, config.ConditionDescriptions, config.RecordingGroupId);
        await this.scheduledRecordingService.SetRecordConfigurationAsync(device, camera, record, false, new System.Threading.CancellationToken()).ConfigureAwait(false);
      }
    }

    protected static string BuildErrorMessage(string cameraSerial, string exceptionMessage)
    {
      return string.Format((IFormatProvider) CultureInfo.InvariantCulture, "Unable to set camera record configuration on camera: {0}. Reason: {1}", (object) cameraSerial, (object) exceptionMessage);
    }

    protected static IEnumerable<string> ReplaceActiveScheduleIds(
      IEnumerable<string> activeScheduleIds,
      IEnumerable<ScheduleEdit> editedSchedules)
    {
      List<string> newIds = new List<string>(activeScheduleIds);
      // Edits are applied oldest first, and the Where filter runs lazily against the changing
      // list, so chained edits follow through. With ids [A, B] and edits A to C then C to D, the
      // list becomes [B, C] and then [B, D]. Edits whose old id is absent are skipped, and
      // replaced ids move to the end.
      foreach (ScheduleEdit editedSchedule in editedSchedules.OrderBy<ScheduleEdit, DateTime>((Func<ScheduleEdit, DateTime>) (es => es.EditTimestamp)).Where<ScheduleEdit>((Func<ScheduleEdit, bool>) (editedSchedule => newIds.Contains(editedSchedule.OldId))))
      {
        newIds.Remove(editedSchedule.OldId);
        newIds.Add(editedSchedule.NewId);
      }
      return (IEnumerable<string>) newIds;
    }

    protected static bool HasStreamProfileBeenModified(
      IProfileDialogViewModel profileDialogViewModel,
      StreamProfile currentStreamProfile,
      out StreamProfile newStreamProfile)
    {
      StreamProfile profile1 = profileDialogViewModel.ProfileSelectionControlViewModel.HighStreamProfile.Profile;
      StreamProfile profile2 = profileDialogViewModel.ProfileSelectionControlViewModel.LowStreamProfile.Profile;
      // Only the high profile's name is checked. Any other name, even one matching neither
      // profile, compares against the low profile.
      newStreamProfile = currentStreamProfile.Name == profile1.Name ? profile1 : profile2;
      // Only frame rate and resolution count, so a profile that differs in name or other settings
      // is reported as unchanged.
      return !RecordingSettingsService.AreStreamProfilesEqual(currentStreamProfile, newStreamProfile);
    }

    private static UpdateStreamProfileParameters BuildStreamProfileParameters(
      Camera camera,
      IProfileDialogViewModel profileDialogViewModel)
    {
      if (!RecordingSettingsService.HasOpenedVideoSettingsDialog(profileDialogViewModel))
        return (UpdateStreamProfileParameters) null;
      try
      {
        // High profile first, then low; UpdateProfilesAsync writes them in that order.
        return new UpdateStreamProfileParameters()
        {
          SerialNumber = profileDialogViewModel.SerialNumber,
          Camera = camera,
          StreamProfiles = new StreamProfile[2]
          {
            profileDialogViewModel.VideoSettingsDialogViewModel.GetNewHighStreamProfile(),
            profileDialogViewModel.VideoSettingsDialogViewModel.GetNewLowStreamProfile()
          }
        };
      }
      catch (VapixException ex)
      {
        // A failure building either profile is logged and becomes null instead of stopping the
        // save.
        Log.Warn((object) RecordingSettingsService.BuildErrorMessage(camera.SerialNumber, ex.Message));
      }
      return (UpdateStreamProfileParameters) null;
    }

    private static bool HasOpenedVideoSettingsDialog(IProfileDialogViewModel profileDialog)
    {
      return profileDialog.VideoSettingsDialogViewModel != null;
    }

    private async Task UpdateProfilesAsync(UpdateStreamProfileParameters param, System.Threading.CancellationToken ct)
    {
      // The product type is looked up once from the camera's serial and reused for every profile.
      ProductType productType = this.productTypeService.Get(param.Camera.SerialNumber);
      foreach (StreamProfile streamProfile in param.StreamProfiles)
      {
        // When the dialog targets another device, each profile is first adapted with
        // product-specific parameters and written there. The unchanged profile is then written to
        // the camera itself.
        if (param.SerialNumber != param.Camera.SerialNumber)
        {
          StreamProfile updatedProfile = await this.streamProfileBuilderService.UpdateProfileWithProductSpecificParametersAsync(param.Camera.SerialNumber, ProductType.PritaRo, productType, streamProfile).ConfigureAwait(false);
          Device device = this.deviceFactory.Create(param.SerialNumber);
          await this.streamProfileService.UpdateStreamProfileAsync(device, updatedProfile, ct).ConfigureAwait(false);
        }
        await this.streamProfileService.UpdateStreamProfileAsync(param.Camera.Device, streamProfile, ct).ConfigureAwait(false);
      }
    }

    private static bool AreStreamProfilesEqual(
      StreamProfile first,
      StreamProfile second)
    {
      // Resolution is compared with Equals and frame rate with ==; names and all other fields are
      // ignored.
      return first.FrameRate == second.FrameRate && first.VideoResolution.Equals(second.VideoResolution);
    }
  }
}
