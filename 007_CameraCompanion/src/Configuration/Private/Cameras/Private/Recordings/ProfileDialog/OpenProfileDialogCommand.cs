/*
 * Base command that opens the profile dialog for the selected camera in a fixed recording mode.
 * Whenever the camera selection changes, it asynchronously checks whether that camera has selected
 * storage and caches the answer in a flag. It then asks the command manager to requery CanExecute.
 * Execution hands the current camera id and the mode to the profile dialog service.
 */
namespace CameraCompanion.Configuration.Private.Cameras.Private.Recordings.ProfileDialog;

using System;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.Status;
using global::Common.Commands;
using CameraCompanion.Recordings;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Common.UI.Commands;

internal abstract class OpenProfileDialogCommand : AsyncCommandBase
{
    private readonly ICameraSelectionService cameraSelectionService;
    private readonly ISelectedStorageService selectedStorageService;
    private readonly ICommandManagerService commandManagerService;
    private readonly IProfileDialogService profileDialogService;
    private readonly IDeviceCommandService deviceCommandService;
    private readonly RecordingMode recordingMode;

    /// <summary>
    /// Starts false, so the command stays disabled until the first selection change has been
    /// handled and storage was found.
    /// </summary>
    private bool selectedCameraHasStorage;

    protected OpenProfileDialogCommand(
        RecordingMode recordingMode,
        IProfileDialogService profileDialogService,
        ICameraSelectionService cameraSelectionService,
        ISelectedStorageService selectedStorageService,
        ICommandManagerService commandManagerService,
        IDeviceCommandService deviceCommandService)
    {
        this.recordingMode = recordingMode;
        this.profileDialogService = profileDialogService;
        this.deviceCommandService = deviceCommandService;
        this.cameraSelectionService = cameraSelectionService;
        this.selectedStorageService = selectedStorageService;
        this.commandManagerService = commandManagerService;

        // Registers a camera condition with the device command service: the camera must be
        // complete and have no error. CanExecute also asks that service.
        deviceCommandService.RegisterCameraPredicate(
            n => n.IsComplete && !n.HasError);

        // The storage check runs on every selection change and its task is not awaited here, so
        // the flag updates some time after the change.
        cameraSelectionService.SelectedCameraChanged.Subscribe(
            c => this.UpdateIfSelectedCameraHasStorageAsync().FailOnFaulted());
    }

    /// <summary>
    /// Both the cached storage flag and the device command service must allow execution.
    /// </summary>
    public override bool CanExecute(object? parameter = null)
        => this.selectedCameraHasStorage && this.deviceCommandService.CanExecute();

    public override Task ExecuteAsync(object? parameter = null)
        => this.profileDialogService.ShowProfileDialogAsync(
            this.cameraSelectionService.SelectedCameraId,
            this.recordingMode);

    /// <summary>
    /// Reads the selection id before awaiting, so the flag describes the camera that was selected
    /// when the check started.
    /// </summary>
    private async Task UpdateIfSelectedCameraHasStorageAsync()
    {
        var cameraId = this.cameraSelectionService.SelectedCameraId;
        var storage = await this.selectedStorageService.GetSelectedStorageAsync(cameraId);
        this.selectedCameraHasStorage = storage is not null;
        // The flag changed outside any UI event, so bound controls are told to call CanExecute
        // again.
        this.commandManagerService.InvalidateRequerySuggested();
    }
}
