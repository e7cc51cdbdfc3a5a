/*
 * Opens the recording profile dialog in motion mode. It passes RecordingMode.Motion and its
 * injected services unchanged to the shared base command, which holds the enablement and execution
 * logic.
 */
namespace CameraCompanion.Configuration.Private.Cameras.Private.Recordings.ProfileDialog;

using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using CameraCompanion.Recordings;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Common.UI.Commands;

[SingleInstance]
internal class OpenMotionProfileDialogCommand : OpenProfileDialogCommand
{
    public override string TrackName { get; } = "Open motion profile dialog command";

    /// <summary>
    /// Same as the continuous variant except for the mode passed to the base constructor.
    /// </summary>
    public OpenMotionProfileDialogCommand(
        IProfileDialogService profileDialogService,
        ICameraSelectionService cameraSelectionService,
        ISelectedStorageService selectedStorageService,
       ICommandManagerService commandManagerService,
        IDeviceCommandService deviceCommandService)
        : base(RecordingMode.Motion, profileDialogService,
            cameraSelectionService, selectedStorageService, commandManagerService, deviceCommandService)
    { }
}
