/*
 * Shows one camera's configuration and device status and offers repair and refresh actions. Two
 * subscriptions feed it. Configuration notifications, filtered to this camera, set
 * ConfigurationStatus and the storage and recorded-video-provider error flags. Device status
 * notifications for all devices are matched against the camera's serial number. Repair asks for
 * confirmation in the error dialog, then runs the repair and refresh operations inside a
 * configuration scope. Refresh runs only the refresh operation. Neither action is awaited. Dispose
 * releases both subscriptions and is registered to run when the camera is removed.
 */
namespace CameraCompanion.Configuration.Private.Cameras.Private.Status;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using ErrorStatus = CameraCompanion.Cameras.ErrorStatus;
using CameraCompanion.Cameras.CollectionChanges;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration.ConfigurationTasks;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Refresh;
using CameraCompanion.Devices.Status;
using Telvonex.Core.Logging;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using global::Common;
using static System.FormattableString;
using System.Reactive.Linq;
using System.Reactive.Disposables;

internal class StatusViewModel : ViewModelBase, IStatusViewModel
{
    private readonly ICommandManagerService commandManagerService;

    private readonly IConfigurationService configurationService;

    private readonly IRepairConfigurationOperation repairConfigurationOperation;

    private readonly ICameraService cameraService;

    private readonly IConfigurationErrorDialogViewModel configurationErrorDialogViewModel;

    private readonly IRefreshCameraOperation refreshCameraOperation;

    private readonly IConfigurationScope configurationScope;

    private readonly IViewService viewService;

    private readonly CameraId cameraId;

    private readonly IDisposable configurationStatusSubscription;

    private readonly IDisposable deviceStatusSubscription;

    public StatusViewModel(
        StatusViewModelParameters parameters,
        ICommandManagerService commandManagerService,
        IConfigurationStatusService configurationStatusService,
        IConfigurationService configurationService,
        IRepairConfigurationOperation repairConfigurationOperation,
        Func<CameraId, IConfigurationProgressControlViewModel> progressControlViewModelProvider,
        ICameraService cameraService,
        IViewService viewService,
        IDisposer disposer,
        IConfigurationErrorDialogViewModel configurationErrorDialogViewModel,
        IRefreshCameraOperation refreshCameraOperation,
        IDeviceStatusService deviceStatusService,
        IConfigurationScope configurationScope)
    {
        Parameter.RequiresNotNull(parameters);

        this.commandManagerService = commandManagerService;
        this.configurationService = configurationService;
        this.repairConfigurationOperation = repairConfigurationOperation;
        this.cameraService = cameraService;
        this.viewService = viewService;
        this.configurationErrorDialogViewModel = configurationErrorDialogViewModel;
        this.refreshCameraOperation = refreshCameraOperation;
        this.configurationScope = configurationScope;

        this.cameraId = parameters.CameraId;

        // The storage dialog command is supplied by the caller rather than created here.
        OpenStorageDialogCommand = parameters.OpenStorageDialogCommad;
        RepairConfigurationErrorCommand = new RelayCommand(RepairConfigurationError);
        RefreshConfigurationErrorCommand = new RelayCommand(RefreshConfigurationError);

        // The progress control view model is built once for this camera and kept for the lifetime
        // of this view model.
        ProgressControlViewModel = progressControlViewModelProvider(parameters.CameraId);

        configurationStatusSubscription = configurationStatusService.CameraConfigurationStatusChanged
            .Where(n => n.CameraId == cameraId)
            .Subscribe(HandleConfigurationStatusChanged);

        // The device status stream is not filtered here; HandleStatusChanged filters it by the
        // camera's serial number.
        deviceStatusSubscription = deviceStatusService.StatusChanged
            .Subscribe(HandleStatusChanged);

        disposer.DisposeWhenCameraIsRemoved(this, parameters.CameraId);

        // Seeds DeviceStatus from the current state. Without a device, the property keeps its
        // default until a matching notification arrives.
        if (cameraService.TryGetDevice(cameraId, out Device device))
        {
            DeviceStatus = deviceStatusService.GetStatus(device.SerialNumber);
        }
    }

    public ICommand OpenStorageDialogCommand { get; }

    public ICommand RepairConfigurationErrorCommand { get; }

    public ICommand RefreshConfigurationErrorCommand { get; }

    public IConfigurationProgressControlViewModel ProgressControlViewModel { get; }

    public ConfigurationStatus ConfigurationStatus
    {
        get => Get<ConfigurationStatus>();
        private set
        {
            Set(value);
            // Asks the command infrastructure to re-query CanExecute, so bound commands react to
            // the new status.
            commandManagerService.InvalidateRequerySuggested();
        }
    }

    public DeviceStatus DeviceStatus
    {
        get => Get<DeviceStatus>();
        private set => Set(value);
    }

    public bool HasStorageError
    {
        get => Get<bool>();
        private set => Set(value);
    }

    public bool HasRecordedVideoProviderError
    { 
        get => Get<bool>();
        private set => Set(value);
    }

    public void Dispose()
    {
        configurationStatusSubscription?.Dispose();
        deviceStatusSubscription.Dispose();
    }

    public override async Task OnLoadedAsync()
    {
        await base.OnLoadedAsync();
    }

    private void RepairConfigurationError()
    {
        // The comparison with true treats both a false result and a null result as cancel. A
        // confirmed dialog still does nothing if the camera can no longer be found.
        if (viewService.ShowDialog<ConfigurationErrorDialog>(
                this,
                configurationErrorDialogViewModel) == true
            && cameraService.TryGetCamera(cameraId, out Camera camera))
        {
            "ControlEvent - Repair configuration error".Info();
            RepairCameraAsync(camera).FailOnFaulted();
        }
    }

    private async Task RepairCameraAsync(Camera camera)
    {
        // The scope is keyed by serial number and disposed when configuration finishes or throws.
        using (configurationScope.Begin(camera.SerialNumber))
        {
            // The repair and refresh operations are passed together in one configuration call.
            await configurationService.ConfigureCameraAsync(camera,
                repairConfigurationOperation,
                refreshCameraOperation);
        }
    }

    private void RefreshConfigurationError()
    {
        if (cameraService.TryGetCamera(cameraId, out Camera camera))
        {
            "ControlEvent - Refresh configuration error".Info();
            configurationService.ConfigureCameraAsync(camera,
                refreshCameraOperation).FailOnFaulted();
            // Returning here skips the warning that is logged only when the camera lookup fails.
            return;            
        }

        Log.Warn($"Camera {cameraId} not found!");
    }

    private void HandleConfigurationStatusChanged(CameraConfigurationStatusNotification statusNotification)
    {
        ConfigurationStatus = statusNotification.Status;
        // Each flag is true only for its exact error value. For example, StorageError sets
        // HasStorageError and clears HasRecordedVideoProviderError, and any other error clears
        // both.
        HasStorageError = statusNotification.Error is ErrorStatus.StorageError;
        HasRecordedVideoProviderError = statusNotification.Error is ErrorStatus.RecordedVideoProviderError;
    }

    private void HandleStatusChanged(DeviceStatusChangedNotification notification)
    {
        // The camera is looked up on every notification, so notifications that arrive after the
        // camera is removed are ignored.
        if (cameraService.TryGetCamera(cameraId, out Camera camera)
            && camera.SerialNumber == notification.SerialNumber)
        {
            DeviceStatus = notification.Status;
            // Raises change notifications for every property, not only DeviceStatus, so bindings
            // that depend on the device status refresh as well.
            NotifyAllPropertiesChanged();
        }
    }
}
