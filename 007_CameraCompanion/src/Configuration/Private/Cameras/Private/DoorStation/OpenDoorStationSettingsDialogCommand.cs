/*
 * Opens the door station settings dialog for one camera. Whether it can run depends on that
 * camera's configuration status stream: each notification for this camera sets canExecute from
 * IsConfigurable. Until the first notification arrives, the command reports that it cannot
 * execute. Each execution builds a fresh dialog view model through the provider and shows it. The
 * status subscription is released by Dispose, and the disposer is asked to call Dispose when the
 * camera is removed.
 */
namespace CameraCompanion.Configuration.Private.Cameras.Private.DoorStation;
using global::Common.Commands;
using System;
using Telvonex.UI.Mvvm;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using CameraCompanion.Cameras;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras.CollectionChanges;
using CameraCompanion.Cameras.Status;

internal class OpenDoorStationSettingsDialogCommand : CommandBase, IOpenDoorStationSettingsDialogCommand
{
    private readonly CameraId cameraId;

    private readonly IDisposable configurationStatusSubscription;

    private readonly IViewService viewService;

    private readonly Func<CameraId, IDoorStationSettingsDialogViewModel> doorStationSettingsViewModelProvider;

    private bool canExecute;

    public OpenDoorStationSettingsDialogCommand(
        CameraId cameraId,
        IConfigurationStatusService configurationStatusService,
        IViewService viewService,
        Func<CameraId, IDoorStationSettingsDialogViewModel> doorStationSettingsDialogProvider,
        IDisposer disposer)
    {
        this.viewService = viewService;
        this.doorStationSettingsViewModelProvider = doorStationSettingsDialogProvider;

        this.cameraId = cameraId;

        // Notifications for other cameras are dropped, so only this camera's configurability
        // affects the command.
        configurationStatusSubscription = configurationStatusService.CameraConfigurationStatusChanged
            .Where(n => n.CameraId == cameraId)
            .Subscribe(HandleConfigurationStatusChanged);
        
        // The command is registered for disposal only after the subscription exists, so Dispose
        // always has a subscription to release.
        disposer.DisposeWhenCameraIsRemoved(this, cameraId);
    }

    public override string TrackName { get; } = "Open door station settings dialog command";

    public void Dispose()
    {
        configurationStatusSubscription?.Dispose();
    }

    public override bool CanExecute(object parameter = default)
    {
        // Holds the IsConfigurable value from the most recent notification; it stays false until
        // the first one arrives.
        return canExecute;
    }

    public override void ExecuteCommand(object parameter = default)
    {
        "ControlEvent - Opening door station settings dialog.".Info();
        // A new view model is created on every execution, so each opening loads the current pulse
        // time again.
        IDoorStationSettingsDialogViewModel viewModel = doorStationSettingsViewModelProvider(cameraId);

        viewService.ShowDialog<DoorStationSettingsDialog>(viewModel);
    }

    private void HandleConfigurationStatusChanged(CameraConfigurationStatusNotification notification)
    {
        canExecute = notification.IsConfigurable;
    }
}
