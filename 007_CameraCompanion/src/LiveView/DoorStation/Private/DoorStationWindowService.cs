/*
 * Opens at most one door-station pop-up per camera serial number and tracks them in a shared
 * dictionary keyed by that serial. A show request resolves the device's first camera, skips
 * cameras whose connection reports invalid credentials, and opens the window on the UI thread only
 * if none is open for that serial. An entry leaves the dictionary when its view model raises
 * WindowClosed, or when a removal notification leaves no remaining camera with that serial; in the
 * second case the window is then closed through its CloseCommand. Every read and write of the
 * dictionary happens under one lock, so callers on different threads see a consistent set of
 * windows.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Common;

namespace CameraCompanion.LiveView.DoorStation.Private;

[SingleInstance]
class DoorStationWindowService : IDoorStationWindowService, IOpenDoorStationWindows
{
    private readonly IViewService viewService;
    private readonly IDispatcherService dispatcherService;
    private readonly Func<Camera, IDoorStationWindowViewModel> doorStationViewModelProvider;
    private readonly ICameraService cameraService;
    private readonly IConnectionStatusService connectionStatusService;
    /// <summary>
    /// Holds one view model per serial number. Entries are added only by OpenNewWindow and removed
    /// only by GetAndRemoveExistingWindow.
    /// </summary>
    private readonly Dictionary<string, IDoorStationWindowViewModel> openDoorStationWindows = new();
    private readonly object locker = new();

    public DoorStationWindowService(Func<Camera, IDoorStationWindowViewModel> doorStationViewModelProvider,
        ICameraService cameraService, IViewService viewService, ISessionDeviceNotifier sessionDeviceNotifier,
        IDispatcherService dispatcherService, IConnectionStatusService connectionStatusService)
    {
        this.doorStationViewModelProvider = doorStationViewModelProvider;
        this.cameraService = cameraService;
        this.viewService = viewService;
        this.dispatcherService = dispatcherService;
        this.connectionStatusService = connectionStatusService;

        // Listens for removed session devices, keeps only camera removals, and passes the removed
        // cameras' list to HandleCameraRemoved for the whole lifetime of this single instance.
        sessionDeviceNotifier.SessionDeviceChanged
            .OfType<SessionDeviceRemovedNotification>()
            .WhereCameras()
            .Subscribe(n => HandleCameraRemoved(n.Item2));
    }

    public void ShowDoorStationWindow(SerialNumber serialNumber)
    {
        // Only the first camera reported for the device is used, so a device with several cameras
        // gets a single window.
        var camera = cameraService.GetCamerasForDevice(serialNumber).FirstOrDefault();
        // Returns silently in two cases: the device has no camera, or its credentials are invalid.
        if (camera == null || connectionStatusService.GetStatus(camera.SerialNumber) == ConnectionStatus.InvalidCredentials)
        {
            return;
        }

        dispatcherService.DispatchOnUIThread(() =>
        {
            // The check and the add happen under one lock, so two requests for the same serial
            // that are dispatched close together still open only one window.
            lock (locker)
            {
                if (!IsWindowAlreadyOpened(camera))
                {
                    OpenNewWindow(camera);
                }
            }
        });
    }

    public IReadOnlyCollection<Point> GetOpenWindowsPositions(IDoorStationWindowViewModel viewModelToExclude)
    {
        lock (locker)
        {
            // The positions are copied into a list while the lock is held, so the caller can
            // iterate them after the lock is released. The excluded view model is compared by
            // reference, which keeps a window from measuring its distance to itself.
            return openDoorStationWindows.Values
                .Where(doorStationWindowViewModel => doorStationWindowViewModel != viewModelToExclude)
                .Select(windowViewModelBase => new Point(windowViewModelBase.Left, windowViewModelBase.Top)).ToList()
                .AsReadOnly();
        }
    }

    private bool IsWindowAlreadyOpened(Camera camera) => openDoorStationWindows.ContainsKey(camera.SerialNumber);

    private void OpenNewWindow(Camera camera)
    {
        var windowViewModel = doorStationViewModelProvider(camera);
        // The entry is added before the window is shown. The new window's own view model is
        // therefore already present when its positions are queried, and the exclusion above
        // filters it out.
        openDoorStationWindows.Add(camera.SerialNumber, windowViewModel);
        // When the user closes the window, the serial is removed so that a later show request can
        // open a new one.
        windowViewModel.WindowClosed += HandleWindowClosed;
        viewService.Show<DoorStationWindow>(windowViewModel);
    }

    private void HandleWindowClosed(object sender, DoorStationWindowClosedEventArgs e)
    {
        GetAndRemoveExistingWindow(e.SerialNumber);
    }

    private void HandleCameraRemoved(IImmutableList<Camera> cameras)
    {
        // Distinct means each serial is checked once, even when several of its cameras are removed
        // together.
        var removedDevices = cameras.Select(c => c.SerialNumber).Distinct();
        foreach (string serial in removedDevices)
        {
            // The window stays open while any remaining camera still has this serial. It is closed
            // only once the last camera with that serial is gone.
            if (cameraService.Cameras.All(c => c.SerialNumber != serial))
            {
                // Nothing happens if no window is open for the serial. Otherwise the entry is
                // removed first and the window is closed afterwards.
                GetAndRemoveExistingWindow(serial)?.CloseCommand.Execute(null);
            }
        }
    }

    private IDoorStationWindowViewModel GetAndRemoveExistingWindow(string serial)
    {
        IDoorStationWindowViewModel viewModel = null;
        lock (locker)
        {
            if (openDoorStationWindows.TryGetValue(serial, out var doorStationWindowViewModel))
            {
                viewModel = doorStationWindowViewModel;
                // The handler is unsubscribed before removal, so the WindowClosed raised when a
                // removed window later closes finds no handler here.
                viewModel.WindowClosed -= HandleWindowClosed;
                openDoorStationWindows.Remove(serial);
            }
        }

        return viewModel;
    }
}
