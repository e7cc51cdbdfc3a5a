/*
 * Opens the recording profile dialog in continuous mode. It passes RecordingMode.Continuous and
 * its injected services unchanged to the shared base command, which does all the work.
 */
namespace CameraCompanion.Configuration.Private.Cameras.Private.Recordings.ProfileDialog;

using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using CameraCompanion.Recordings;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Common.UI.Commands;

[SingleInstance]
internal class OpenContinuousProfileDialogCommand : OpenProfileDialogCommand
{
    public override string TrackName { get; } = "Open continuous profile dialog command";

    /// <summary>
    /// Only the mode argument differs between this constructor and the motion variant's; the base
    /// constructor subscribes to camera selection changes.
    /// </summary>
    public OpenContinuousProfileDialogCommand(
        IProfileDialogService profileDialogService,
        ICameraSelectionService cameraSelectionService,
        ISelectedStorageService selectedStorageService,
        ICommandManagerService commandManagerService,
        IDeviceCommandService deviceCommandService)
        : base(RecordingMode.Continuous, profileDialogService,
            cameraSelectionService, selectedStorageService, commandManagerService, deviceCommandService)
    { }
}
