/*
 * Drives the open-door button and the ignore-calls toggle for one camera. Both commands come from
 * the door station commands factory at construction, and the button starts hidden. On load, if the
 * camera has a device, it subscribes to that device's status changes and to ignore-calls
 * notifications, then sets the initial visibility and ignore-calls state. On unload, both
 * subscriptions are disposed. The button is visible only while the device is a door station and
 * its status is Ok.
 */
#region Namespaces

namespace CameraCompanion.LiveView.DoorStation.Private
{
    using System;
    using System.Reactive.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;
    using CameraCompanion.Cameras;
    using CameraCompanion.Common.UI.Scheduling.UI.Scheduling;
    using CameraCompanion.Devices.Cache;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.Devices.Status;
    using global::Common.Settings;

    #endregion

    internal class OpenDoorButtonViewModel : ViewModelBase, IOpenDoorButtonViewModel
    {
        private readonly CameraId cameraId;
        private readonly IDeviceInfoCache deviceInfoCache;
        private readonly IDeviceStatusService deviceStatusService;
        private readonly ICameraService cameraService;
        private readonly ISchedulerProvider schedulerProvider;
        private readonly IIgnoreDoorStationCallsSetting ignoreCallsSetting;
        private readonly IIgnoreDoorStationCallsNotifier ignoreCallsNotifier;

        // ReSharper disable once PrivateFieldCanBeConvertedToLocalVariable - subscriptions for unregistering events
        private IDisposable statusChangedSubscription;
        /// <summary>
        /// Both subscription fields stay null when OnLoadedAsync finds no device, which is why
        /// OnUnloaded disposes them with null-conditional calls.
        /// </summary>
        private IDisposable ignoreCallsSubscription;

        public OpenDoorButtonViewModel(
            CameraId cameraId,
            IDeviceInfoCache deviceInfoCache,
            IDoorStationCommandsFactory doorStationCommandsFactory,
            IDeviceStatusService deviceStatusService,
            ICameraService cameraService,
            ISchedulerProvider schedulerProvider,
            IIgnoreDoorStationCallsSetting ignoreCallsSetting,
            IIgnoreDoorStationCallsNotifier ignoreCallsNotifier)
        {
            this.cameraId = cameraId;
            this.deviceInfoCache = deviceInfoCache;
            this.deviceStatusService = deviceStatusService;
            this.cameraService = cameraService;
            this.schedulerProvider = schedulerProvider;
            this.ignoreCallsSetting = ignoreCallsSetting;
            this.ignoreCallsNotifier = ignoreCallsNotifier;
            // Either command can be null when the camera service does not know the camera.
            this.UnlockDoorAsyncCommand = doorStationCommandsFactory.CreateOpenDoorCommand(cameraId);
            this.IgnoreCallsCommand = doorStationCommandsFactory.CreateIgnoreCallsCommand(cameraId);

            this.ButtonVisibility = Visibility.Hidden;
        }

        public bool AreCallsIgnored
        {
            get => this.Get<bool>();
            private set => this.Set(value);
        }

        public Visibility ButtonVisibility
        {
            get => this.Get<Visibility>();
            private set => this.Set(value);
        }

        public IAsyncCommand UnlockDoorAsyncCommand { get; }

        public IRelayCommand IgnoreCallsCommand { get; }

        public override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();

            if (this.cameraService.TryGetDevice(this.cameraId, out var device))
            {
                // Only notifications for this device's serial number pass through. They are moved
                // onto the provided scheduler before the visibility property is set, and the
                // returned task goes to FailOnFaulted because Subscribe cannot await it.
                this.statusChangedSubscription = this.deviceStatusService.StatusChanged
                    .Where(n => n.SerialNumber == device.SerialNumber)
                    .ObserveOn(this.schedulerProvider.GetScheduler())
                    .Subscribe(n => this.OnDeviceStatusUpdatedAsync(n).FailOnFaulted());

                this.ignoreCallsSubscription = this.ignoreCallsNotifier.IgnoreCallsEvent.Subscribe(this.HandleIgnoreCallSettingChanged);

                // The subscription is made first and the current status is read afterwards, so a
                // change that happens during the read still arrives through the subscription.
                var status = this.deviceStatusService.GetStatus(device.SerialNumber);
                this.ButtonVisibility = await this.UpdateButtonVisibilityAsync(status);

                // Seeded from the stored setting here; later changes arrive through
                // HandleIgnoreCallSettingChanged.
                this.AreCallsIgnored = this.ignoreCallsSetting.Value;
            }
        }

        public override void OnUnloaded()
        {
            this.statusChangedSubscription?.Dispose();
            this.ignoreCallsSubscription?.Dispose();
        }

        private async Task OnDeviceStatusUpdatedAsync(DeviceStatusChangedNotification changedStatus)
        {
            this.ButtonVisibility = await this.UpdateButtonVisibilityAsync(changedStatus.Status);
        }

        private async Task<Visibility> UpdateButtonVisibilityAsync(DeviceStatus newStatus)
        {
            // If the camera has been removed since loading, the button is hidden without querying
            // device info.
            if (!this.cameraService.TryGetCamera(this.cameraId, out var camera))
            {
                return Visibility.Hidden;
            }

            var deviceInfo = await this.deviceInfoCache.GetDeviceInfoAsync(camera.SerialNumber);
            // For example, a door station whose status is not Ok, or an Ok device of another
            // product type, both give Hidden.
            return deviceInfo.ProductType == ProductType.DoorStation && newStatus == DeviceStatus.Ok
                ? Visibility.Visible
                : Visibility.Hidden;
        }

        private void HandleIgnoreCallSettingChanged(IgnoreDoorStationCallsNotification notification)
        {
            Parameter.RequiresNotNull(notification);
            // Mirrors the published value, so the toggle also reflects changes made through the
            // shared ignore-calls command on another camera's view.
            this.AreCallsIgnored = notification.IgnoreCallsSetting;
        }
    }
}
