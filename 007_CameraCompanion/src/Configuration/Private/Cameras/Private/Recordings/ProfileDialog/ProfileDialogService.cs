/*
 * Runs the whole profile dialog flow for one camera and mode. A view model is built by the factory
 * behind a progress dialog, and the dialog is shown. Then the result is applied in one of three
 * ways. Cancel may refresh the configuration cache. A disabled profile switches off the matching
 * recording. An enabled profile runs a chain of camera operations inside a configuration scope.
 * Outcomes are reported through TelemetryHelper, and the companion storage configuration refresh
 * is started after the operations.
 */
namespace CameraCompanion.Configuration.Private.Cameras.Private.Recordings.ProfileDialog;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Common.UI.Progress;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices.Cache.RefreshCommand;
using CameraCompanion.Devices.Refresh;
using CameraCompanion.Devices.Storage.CompanionStorageService;
using CameraCompanion.Properties;
using CameraCompanion.Recordings;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.Info;
using CameraCompanion.Recordings.Profiles;
using global::Common.Mediating;

internal class ProfileDialogService : IProfileDialogService
{
    private readonly ICameraService cameraService;
    private readonly IProfileDialogViewModelFactory profileDialogFactory;
    private readonly IProgressService progressService;
    private readonly IViewService viewService;
    private readonly IMediator mediator;
    private readonly IRecordingInfoService recordingInfoService;
    private readonly IConfigurationService configurationService;
    private readonly IRefreshCameraOperation refreshCameraOperation;
    private readonly IConfigurationCacheRefresher configurationCacheRefresher;
    private readonly IContinuousSettingsService continuousSettingsService;
    private readonly IMotionSettingsService motionSettingsService;
    private readonly IEnableDisableRecordingService enableDisableRecordingService;
    private readonly IConfigurationScope configurationScope;
    private readonly ICompanionStorageConfigurationService companionStorageConfigurationService;

    public ProfileDialogService(
        ICameraService cameraService,
        IProfileDialogViewModelFactory profileDialogFactory,
        IProgressService progressService,
        IViewService viewService,
        IMediator mediator,
        IRecordingInfoService recordingInfoService,
        IConfigurationService configurationService,
        IRefreshCameraOperation refreshCameraOperation,
        IConfigurationCacheRefresher configurationCacheRefresher,
        IContinuousSettingsService continuousSettingsService,
        IMotionSettingsService motionSettingsService,
        IEnableDisableRecordingService enableDisableRecordingService,
        IConfigurationScope configurationScope,
        ICompanionStorageConfigurationService companionStorageConfigurationService)
    {
        this.cameraService = cameraService;
        this.profileDialogFactory = profileDialogFactory;
        this.progressService = progressService;
        this.viewService = viewService;
        this.mediator = mediator;
        this.recordingInfoService = recordingInfoService;
        this.configurationService = configurationService;
        this.refreshCameraOperation = refreshCameraOperation;
        this.configurationCacheRefresher = configurationCacheRefresher;
        this.continuousSettingsService = continuousSettingsService;
        this.motionSettingsService = motionSettingsService;
        this.enableDisableRecordingService = enableDisableRecordingService;
        this.configurationScope = configurationScope;
        this.companionStorageConfigurationService = companionStorageConfigurationService;
    }

    /// <summary>
    /// Returns without doing anything when the camera id is not known to the camera service.
    /// </summary>
    public async Task ShowProfileDialogAsync(CameraId cameraId, RecordingMode recordingMode)
    {
        if (!this.cameraService.TryGetCamera(cameraId, out Camera camera))
        {
            return;
        }

        IProfileDialogViewModel? dialogViewModel;
        try
        {
            // The factory task is created first and then given to the progress service, which
            // shows progress with a mode-specific title while the task runs and returns its view
            // model.
            Task<IProfileDialogViewModel?> createDialogTask =
                this.profileDialogFactory.TryCreateProfileDialogViewModelAsync(camera, recordingMode);

            dialogViewModel = await this.progressService.ShowProgressDialogAsync(
                createDialogTask,
                GetTitle(recordingMode),
                Resources.RecordingSettingDialog_Progress,
                Resources.RecordingSettingDialog_Error);
        }
        catch (Telvonex.Vapix.VapixException e)
        {
            Log.Warn($"Error when getting recording settings: {e}");

            TelemetryHelper.SendProfileConfigurationResult(camera, recordingMode, false,
                "Error when getting recording settings", e);
            return;
        }
        catch (RepairableConfigurationException e)
        {
            Log.Warn($"Error when getting recording settings: {e}");

            TelemetryHelper.SendProfileConfigurationResult(camera, recordingMode, false,
                "Error when getting recording settings", e);
            return;
        }

        // A null view model means there is no dialog to show.
        if (dialogViewModel is null)
        {
            return;
        }

        var dialogResult = this.viewService.ShowDialog<ProfileDialog>(dialogViewModel);
        // On a false result nothing is applied. However, if schedules were updated or the profile
        // selection was opened, the configuration cache for the dialog's serial number is
        // refreshed before returning.
        if (dialogResult == false)
        {
            if (dialogViewModel.ScheduleControlViewModel.IsSchedulesUpdated
                || dialogViewModel.ProfileSelectionControlViewModel.HasProfileSelectionBeenOpened)
            {
                await this.configurationCacheRefresher.RefreshAsync(dialogViewModel.SerialNumber);
            }

            return;
        }

        // A profile switched off in the dialog disables only the recording type currently chosen
        // in the motion selection control; no profile update runs in that case.
        if (!dialogViewModel.IsEnabled)
        {
            await this.DisableRecordingsAsync(
                camera,
                dialogViewModel.MotionSelectionControlViewModel.CurrentRecordingType);
        }
        else
        {
            // The setting-changed notification is published before the configuration operations
            // run and whether or not they succeed.
            this.mediator.NotifyNewData(new CameraRecordSettingChanged(cameraId, recordingMode, true, true));

            // Lazy defers the cache refresh until the wait operation first asks for its task. A
            // refresh is made only when the dialog's serial number differs from the camera's;
            // otherwise it completes at once.
            var cacheRefresh = new Lazy<Task>(() =>
                dialogViewModel.SerialNumber != camera.SerialNumber
                    ? this.configurationCacheRefresher.RefreshAsync(dialogViewModel.SerialNumber)
                    : Task.CompletedTask);

            // The operation wraps UpdateProfileAsync; its two arguments are ignored.
            var updateProfileOperation = new CameraOperation(
                (_, __) => this.UpdateProfileAsync(camera, dialogViewModel, recordingMode));

            var waitForCacheRefreshOperation = new WaitOperation(() => cacheRefresh.Value, "");

            // The scope is opened on the camera's serial number and covers the configuration run,
            // the storage refresh start and the telemetry.
            using (this.configurationScope.Begin(camera.SerialNumber))
            {
                // The operations are passed in this order: profile update, camera refresh, cache
                // wait. With ConfigureAwait(false), the code after this await may run off the
                // calling context.
                var success = await this.configurationService.ConfigureCameraAsync(
                        camera,
                        new ICameraOperation[]
                        {
                            updateProfileOperation,
                            this.refreshCameraOperation,
                            waitForCacheRefreshOperation
                        })
                    .ConfigureAwait(false);

                // Started without awaiting and before the success check, so the storage
                // configuration is refreshed even when configuration failed.
                this.companionStorageConfigurationService
                    .RefreshConfigurationAsync(camera.SerialNumber, CancellationToken.None)
                    .FailOnFaulted();

                if (!success)
                {
                    TelemetryHelper.SendProfileConfigurationResult(camera, recordingMode, false,
                        "Failed to update profile.", null);
                    return;
                }

                TelemetryHelper.SendProfileConfigurationResult(camera, recordingMode, true, null, null);
            }
        }
    }

    /// <summary>
    /// Looks up the camera's recording info and switches off the entry matching the given type. A
    /// missing entry and a failed state change are each logged or reported as a failure and stop
    /// the method.
    /// </summary>
    private async Task DisableRecordingsAsync(Camera camera, RecordingType recordingType)
    {
        var recordingInfoList = await this.recordingInfoService.GetRecordingInfoListAsync(camera.Id);
        var validRecordingInfo = TryGetValidRecordingInfo(recordingInfoList, recordingType);
        if (validRecordingInfo is null)
        {
            Log.Warn($"No valid recording info found for {camera.Id}. Unable to change setting.");

            TelemetryHelper.SendProfileConfigurationResult(camera, recordingType, false,
                "No valid recording info found", null);
            return;
        }

        // False is the requested recording state, which disables the recording.
        if (!await this.enableDisableRecordingService.SetRecordingStateAsync(validRecordingInfo, false))
        {
            TelemetryHelper.SendProfileConfigurationResult(camera, recordingType, false,
                "Failed to set recording state.", null);
            return;
        }

        TelemetryHelper.SendProfileConfigurationResult(camera, recordingType, true, null, null);
    }

    /// <summary>
    /// Chooses the motion or continuous settings service by mode; any other mode throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private Task UpdateProfileAsync(
        Camera camera,
        IProfileDialogViewModel dialogViewModel,
        RecordingMode recordingType) =>
        recordingType switch
        {
            RecordingMode.Motion => this.motionSettingsService.UpdateRecordConfigurationAsync(camera, dialogViewModel),
            RecordingMode.Continuous => this.continuousSettingsService.UpdateRecordConfigurationAsync(camera, dialogViewModel),
            _ => throw new ArgumentOutOfRangeException(nameof(recordingType), recordingType, null)
        };

    /// <summary>
    /// Maps the mode to the progress dialog title; unknown modes throw.
    /// </summary>
    private static string GetTitle(RecordingMode recordingMode) =>
        recordingMode switch
        {
            RecordingMode.Motion => Resources.RecordingSettingsMotionDialog_Title,
            RecordingMode.Continuous => Resources.RecordingSettingsContinuousDialog_Title,
            _ => throw new ArgumentOutOfRangeException(nameof(recordingMode), recordingMode, null)
        };

    /// <summary>
    /// Entries that are not ValidRecordingInfo are skipped. SingleOrDefault returns null when none
    /// matches and throws InvalidOperationException when more than one valid entry has the same
    /// recording type.
    /// </summary>
    private static ValidRecordingInfo? TryGetValidRecordingInfo(
        IReadOnlyList<IRecordingInfo> recordingInfoList,
        RecordingType recordingType) =>
        recordingInfoList
            .OfType<ValidRecordingInfo>()
            .SingleOrDefault(ri => ri.RecordingType == recordingType);
}
