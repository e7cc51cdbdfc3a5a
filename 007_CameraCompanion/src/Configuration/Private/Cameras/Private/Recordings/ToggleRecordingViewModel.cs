/*
 * View model for a switch that turns one recording mode on or off for one camera. Clicking runs
 * ToggleRecordingAsync, which flips IsActive at once and announces it through the mediator. It
 * reverts both when the service reports failure. Configuration status notifications for this
 * camera refresh IsActive and HasWorkingStorage from the device's recording info and selected
 * storage.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.CrossCutting;
using Telvonex.Core.Logging;
using Telvonex.Core.Services;
using Telvonex.UI.Mvvm;
using Telvonex.Vapix.ActionRules;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CollectionChanges;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration.ConfigurationTasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ActionRules;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Recordings;
using CameraCompanion.Recordings.Info;
using Common.Mediating;

namespace CameraCompanion.Configuration.Private.Cameras.Private.Recordings
{
  internal class ToggleRecordingViewModel : ViewModelBase, IToggleRecordingViewModel, IDisposable
  {
    private readonly CameraId cameraId;
    private readonly RecordingMode recordingMode;
    private readonly IEnableDisableRecordingService enableDisableRecordingService;
    private readonly ISelectedStorageService selectedStorageService;
    private readonly IRecordingInfoService recordingInfoService;
    private readonly IMediator mediator;
    private readonly IDisposable statusSubscription;

    public ToggleRecordingViewModel(
      ToggleRecordingViewModelParameters parameters,
      IConfigurationStatusService configurationStatusService,
      IEnableDisableRecordingService enableDisableRecordingService,
      ISelectedStorageService selectedStorageService,
      IRecordingInfoService recordingInfoService,
      IMediator mediator,
      IDisposer disposer)
    {
      Parameter.RequiresNotNull(parameters);
      this.enableDisableRecordingService = enableDisableRecordingService;
      this.selectedStorageService = selectedStorageService;
      this.recordingInfoService = recordingInfoService;
      this.mediator = mediator;
      this.cameraId = parameters.CameraId;
      this.recordingMode = parameters.RecordingMode;
      this.ToggleRecordingCommand = new AsyncCommand(new Func<Task>(this.ToggleRecordingAsync));
      // Only notifications for this camera reach the handler. The subscription is held so Dispose
      // can release it.
      this.statusSubscription = configurationStatusService.CameraConfigurationStatusChanged.Where<CameraConfigurationStatusNotification>((Func<CameraConfigurationStatusNotification, bool>) (n => n.CameraId == this.cameraId)).Subscribe<CameraConfigurationStatusNotification>((Action<CameraConfigurationStatusNotification>) (statusChanged => this.HandleStatusChangedAsync(statusChanged).FailOnFaulted()));
      disposer.DisposeWhenCameraIsRemoved(this, this.cameraId);
    }

    public IAsyncCommand ToggleRecordingCommand { get; }

    public bool IsActive
    {
      get => this.Get<bool>(nameof (IsActive));
      private set => this.Set<bool>(value, nameof (IsActive));
    }

    public bool HasWorkingStorage
    {
      get => this.Get<bool>(nameof (HasWorkingStorage));
      private set => this.Set<bool>(value, nameof (HasWorkingStorage));
    }

    public void Dispose() => this.statusSubscription?.Dispose();

    private async Task ToggleRecordingAsync()
    {
      // The mode's recording info must exist before anything changes; without it the toggle only
      // logs a warning.
      ValidRecordingInfo validRecordingInfo = this.TryGetValidRecordingInfo(await this.recordingInfoService.GetRecordingInfoListAsync(this.cameraId));
      if (validRecordingInfo == null)
      {
        Log.Warn((FormattableString) $"No valid recording info found for {(object) this.cameraId}. Unable to change setting.");
      }
      else
      {
        // The switch flips before the service call so the view responds at once. This path
        // announces with the last flag true, as does the revert below.
        this.IsActive = !this.IsActive;
        this.mediator.NotifyNewData((IMediatorData) new CameraRecordSettingChanged(this.cameraId, this.recordingMode, this.IsActive, true));
        if (await this.enableDisableRecordingService.SetRecordingStateAsync(validRecordingInfo, this.IsActive))
          return;
        // A false result from the service undoes the flip and announces the restored state.
        this.IsActive = !this.IsActive;
        this.mediator.NotifyNewData((IMediatorData) new CameraRecordSettingChanged(this.cameraId, this.recordingMode, this.IsActive, true));
      }
    }

    private async Task HandleStatusChangedAsync(CameraConfigurationStatusNotification statusChanged)
    {
      // Bindings are refreshed on every status, but the recording state is reread only when the
      // status is Ok.
      this.NotifyAllPropertiesChanged();
      if (statusChanged.Status != ConfigurationStatus.Ok)
        return;
      ValidRecordingInfo validRecordingInfo = this.TryGetValidRecordingInfo(await this.recordingInfoService.GetRecordingInfoListAsync(this.cameraId));
      // Active means at least one of the mode's action rules is enabled, and missing recording
      // info counts as inactive. This path announces with the last flag false.
      this.IsActive = validRecordingInfo != null && validRecordingInfo.DeviceActionRules.ActionRules.Any<ActionRule>((Func<ActionRule, bool>) (ar => ar.IsEnabled));
      this.mediator.NotifyNewData((IMediatorData) new CameraRecordSettingChanged(this.cameraId, this.recordingMode, this.IsActive, false));
      // No selected storage counts as not working.
      this.HasWorkingStorage = (await this.selectedStorageService.GetSelectedStorageAsync(this.cameraId))?.IsOk ?? false;
    }

    private ValidRecordingInfo TryGetValidRecordingInfo(
      IReadOnlyList<IRecordingInfo> recordingInfoList)
    {
      // Only valid entries for this mode are considered. None gives null, and more than one makes
      // SingleOrDefault throw InvalidOperationException.
      return recordingInfoList.OfType<ValidRecordingInfo>().SingleOrDefault<ValidRecordingInfo>((Func<ValidRecordingInfo, bool>) (ri => ri.RecordingMode == this.recordingMode));
    }
  }
}
