/*
 * Controls the live view's open-door button for the selected camera, showing it only for a door
 * station whose device status is Ok. Three subscriptions made in the constructor keep it current:
 * a change of selected camera rebuilds the unlock and ignore-calls commands and recomputes
 * visibility, a status change for the selected camera recomputes visibility with the new status,
 * and an ignore-calls notification updates AreCallsIgnored. OnLoaded resynchronizes the ignore
 * flag from the stored setting and the visibility from the current camera.
 */
namespace CameraCompanion.LiveView.DoorStation.Private
{
    using System;
    using System.Reactive.Linq;
    using System.Windows;

    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Logging.Private;
    using Telvonex.Core.Threading;
    using Telvonex.UI.Mvvm;

    using Cameras;
    using Devices;
    using Devices.ProductInfo;
    using Devices.Status;
    using global::Common.Settings;

    using LiveView.Private;
    
    /// <summary>
    /// ViewModel definition for open door button in liveview panel.
    /// </summary>
    [SingleInstance]
    internal class LiveViewOpenDoorButtonViewModel : ViewModelBase
    {
        private readonly IProductTypeService productTypeService;
        private readonly IDoorStationCommandsFactory doorStationCommandsFactory;
        private readonly IDeviceStatusService deviceStatusService;
        private readonly IIgnoreDoorStationCallsSetting ignoreCallsSetting;
        /// <summary>
        /// Serializes SetButtonVisibility, which is reached from the camera-change, status and load
        /// paths.
        /// </summary>
        private readonly object setVisibilityLockObject = new object();

        private Camera selectedCamera;

        public LiveViewOpenDoorButtonViewModel(
            ILiveCamerasService liveCamerasService,
            IProductTypeService productTypeService,
            IDoorStationCommandsFactory doorStationCommandsFactory,
            IDeviceStatusService deviceStatusService,
            IIgnoreDoorStationCallsSetting ignoreCallsSetting,
            IIgnoreDoorStationCallsNotifier ignoreCallsNotifier)
        {
            this.productTypeService = productTypeService;
            this.doorStationCommandsFactory = doorStationCommandsFactory;
            this.deviceStatusService = deviceStatusService;
            this.ignoreCallsSetting = ignoreCallsSetting;

            // Hidden until a selected camera qualifies.
            ButtonVisibility = Visibility.Collapsed;

            liveCamerasService.SelectedLiveCameraChanged.Subscribe(OnSelectedCameraChanged);
            ignoreCallsNotifier.IgnoreCallsEvent.Subscribe(HandleIgnoreCallSettingChanged);
            // The filter reads the live service's selected camera at each notification, so
            // statuses of other devices are dropped.
            deviceStatusService.StatusChanged
                .Where(status => status.SerialNumber == liveCamerasService.SelectedCamera?.SerialNumber)
                .Subscribe(OnDeviceStatusUpdated);
        }

        public IAsyncCommand UnlockDoorAsyncCommand { get => Get<IAsyncCommand>(); private set => Set(value); }

        public IRelayCommand IgnoreCallsCommand { get => Get<IRelayCommand>(); private set => Set(value); }

        public Visibility ButtonVisibility { get => Get<Visibility>(); private set => Set(value); }

        public bool AreCallsIgnored { get => Get<bool>(); private set => Set(value); }

        public override void OnLoaded()
        {
            base.OnLoaded();
            AreCallsIgnored = ignoreCallsSetting.Value;
            SetButtonVisibility(selectedCamera);
        }

        private void OnSelectedCameraChanged(SelectedLiveCameraChangeNotification notification)
        {
            selectedCamera = notification.Camera;
            CreateDoorCommands(selectedCamera);
            SetButtonVisibility(selectedCamera);
        }

        private void OnDeviceStatusUpdated(DeviceStatusChangedNotification notification)
        {
            SetButtonVisibility(selectedCamera, notification.Status);
        }

        private void CreateDoorCommands(Camera camera)
        {
            // With no camera both commands become null.
            UnlockDoorAsyncCommand = camera == null ? null : doorStationCommandsFactory.CreateOpenDoorCommand(camera.Id);
            IgnoreCallsCommand = camera == null ? null : doorStationCommandsFactory.CreateIgnoreCallsCommand(camera.Id);
        }

        /// <summary>
        /// A status passed in from a notification is used as is; otherwise the current status is
        /// fetched. Example: a door station with any status other than Ok, or an Ok camera of
        /// another product type, leaves the button collapsed.
        /// </summary>
        private void SetButtonVisibility(Camera camera, DeviceStatus? deviceStatus = null)
        {
            lock (setVisibilityLockObject)
            {
                if (camera == null)
                {
                    Log.Info("No camera selected.");
                    ButtonVisibility = Visibility.Collapsed;
                    return;
                }

                var status = deviceStatus ?? deviceStatusService.GetStatus(camera.SerialNumber);
                var productType = productTypeService.Get(camera.SerialNumber);

                ButtonVisibility = productType == ProductType.DoorStation && status == DeviceStatus.Ok
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        private void HandleIgnoreCallSettingChanged(IgnoreDoorStationCallsNotification notification)
        {
            AreCallsIgnored = notification.IgnoreCallsSetting;
        }
    }
}
