/*
 * Keeps a short storage label for one camera current while its view is loaded. On load it
 * subscribes to configuration status changes for this camera, device status changes for its serial
 * number and device name changes. The two status handlers store the latest notification and
 * refresh the label only when the device status is Ok and the configuration is Ok or reports a
 * storage error. The label is the storage's name if one is found, else a resource text for the
 * storage type, and a later name change for that storage's serial replaces it. Subscriptions end
 * on unload and on dispose, and dispose is arranged for camera removal.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Reactive.Linq;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CollectionChanges;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration.ConfigurationTasks;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.Status;
using CameraCompanion.Devices.Storage.Service;
using Common;

namespace CameraCompanion.Devices.Storage.Private.Configuration;

internal class StorageSettingsViewModel : ViewModelBase, IStorageSettingsViewModel
{
    private readonly CameraId cameraId;
    private readonly ISelectedStorageService selectedStorageService;
    private readonly IDeviceStatusService deviceStatusService;
    private readonly ICameraService cameraService;
    private readonly INameService nameService;
    private readonly IStorageNameService storageNameService;
    private readonly IConfigurationStatusService configurationStatusService;

    private IDisposable? configurationStatusSubscription;
    private IDisposable? deviceStatusSubscription;
    private IDisposable? nameChangedSubscription;
    /// <summary>
    /// Latest device status. Any refresh is skipped unless it is Ok, and it is set to Unknown when
    /// the camera cannot be found on load.
    /// </summary>
    private DeviceStatus deviceStatus;
    private CameraConfigurationStatusNotification configurationStatusNotification;
    /// <summary>
    /// Serial of the storage whose label is shown, used to match name change notifications; set on
    /// each refresh.
    /// </summary>
    private string? storageSerialNumber;

    public StorageSettingsViewModel(
        CameraId cameraId,
        Func<CameraId, IOpenStorageDialogCommand> commandProvider,
        IConfigurationStatusService configurationStatusService,
        ISelectedStorageService selectedStorageService,
        IDisposer disposer,
        IDeviceStatusService deviceStatusService,
        ICameraService cameraService,
        INameService nameService,
        IStorageNameService storageNameService)
    {
        this.selectedStorageService = selectedStorageService;
        this.deviceStatusService = deviceStatusService;
        this.cameraService = cameraService;
        this.nameService = nameService;
        this.storageNameService = storageNameService;
        this.cameraId = cameraId;
        this.configurationStatusService = configurationStatusService;
        OpenStorageDialogCommand = commandProvider.Invoke(cameraId);
        // Ties this view model's lifetime to the camera, so Dispose runs when the camera is
        // removed.
        disposer.DisposeWhenCameraIsRemoved(this, cameraId);
    }

    public IOpenStorageDialogCommand OpenStorageDialogCommand { get; }

    public string StorageText
    {
        get => Get<string>();
        private set => Set(value);
    }

    public void Dispose()
    {
        DisposeSubscriptions();
        OpenStorageDialogCommand.Dispose();
    }

    public override void OnLoaded()
    {
        base.OnLoaded();

        // Made before the camera lookup, so it exists even when the camera is not found.
        configurationStatusSubscription = configurationStatusService.CameraConfigurationStatusChanged
            .Where(n => n.CameraId == cameraId)
            .Subscribe(n => HandleConfigurationStatusChangedAsync(n).FailOnFaulted());

        // For an unknown camera only the configuration subscription is made. The status stays
        // Unknown, so no later refresh can change the label.
        if (!cameraService.TryGetCamera(cameraId, out Camera camera))
        {
            this.deviceStatus = DeviceStatus.Unknown;
            return;
        }

        deviceStatusSubscription = deviceStatusService.StatusChanged
            .Where(n => n.SerialNumber == camera.SerialNumber)
            .Subscribe(n => HandleDeviceStatusChangedAsync(n).FailOnFaulted());
        // Seeds the status after subscribing, so refreshes have a value before the first change
        // notification.
        this.deviceStatus = deviceStatusService.GetStatus(camera.SerialNumber);

        nameChangedSubscription = nameService.DeviceNameObservable.Subscribe(HandleDeviceNameChanged);
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();
        // Reloading the view calls OnLoaded again, which makes new subscriptions.
        DisposeSubscriptions();
    }

    private void DisposeSubscriptions()
    {
        nameChangedSubscription?.Dispose();
        nameChangedSubscription = null;
        configurationStatusSubscription?.Dispose();
        configurationStatusSubscription = null;
        deviceStatusSubscription?.Dispose();
        deviceStatusSubscription = null;
    }

    private async Task HandleDeviceStatusChangedAsync(DeviceStatusChangedNotification notification)
    {
        deviceStatus = notification.Status;
        await UpdateViewModelIfNeededAsync();
    }

    private async Task HandleConfigurationStatusChangedAsync(CameraConfigurationStatusNotification notification)
    {
        configurationStatusNotification = notification;
        await UpdateViewModelIfNeededAsync();
    }

    private void HandleDeviceNameChanged(DeviceNameNotification deviceNameNotification)
    {
        if ((SerialNumber)storageSerialNumber == deviceNameNotification.SerialNumber)
        {
            StorageText = deviceNameNotification.Name;
        }
    }

    private async Task UpdateViewModelIfNeededAsync()
    {
        if (deviceStatus != DeviceStatus.Ok)
        {
            return;
        }

        // A refresh goes ahead when configuration is Ok or reports a storage error; any other
        // state leaves the label unchanged.
        bool statusIsOk = configurationStatusNotification.Status == ConfigurationStatus.Ok;
        bool hasStorageError = configurationStatusNotification.Error is Cameras.ErrorStatus.StorageError;
        if (!statusIsOk && !hasStorageError)
        {
            return;
        }

        await UpdateStorageTextAsync();
    }

    private async Task UpdateStorageTextAsync()
    {
        IStorage? storage = await selectedStorageService.GetSelectedStorageAsync(cameraId);
        // The serial is stored before the text, so name changes then match the storage now shown.
        storageSerialNumber = storageNameService.TryGetStorageSerialNumber(storage);
        // Falls back to a text for the storage type when no name is found.
        StorageText = storageNameService.TryGetName(storage) ?? storageNameService.GetResourceTextForStorageType(storage);
    }
}
