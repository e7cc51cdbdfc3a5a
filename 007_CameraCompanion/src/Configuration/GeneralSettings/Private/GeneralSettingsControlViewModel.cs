/*
 * Keeps the general-settings panel in step with the camera selected elsewhere, exposing its name,
 * model name, multi-port flag and a one-based video port label. Three subscriptions drive it:
 * selection changes swap the tracked camera, reload its name and fetch device info asynchronously;
 * an Ok status for the tracked camera's serial number only re-raises property notifications; name
 * updates for the tracked camera's id set CameraName. All three read the shared selectedCamera
 * field at the time each notification arrives, so they follow later selections. A private
 * placeholder camera stands in until a known camera is selected.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.Status;
using CameraCompanion.Properties;
using Common;
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using static System.FormattableString;

namespace CameraCompanion.Configuration.GeneralSettings.Private
{
    [SingleInstance]
    internal class GeneralSettingsControlViewModel : ViewModelBase
    {
        private readonly ICameraService cameraService;
        private readonly IDeviceInfoCache deviceInfoCache;
        private readonly INameService nameService;
        /// <summary>
        /// Holds the placeholder when the initial id is unknown, so the filters and VideoPort can
        /// read it without null checks.
        /// </summary>
        private Camera selectedCamera;

        public GeneralSettingsControlViewModel(
            ICameraSelectionService cameraSelectionService,
            ICameraService cameraService,
            IDeviceInfoCache deviceInfoCache,
            IDeviceStatusService deviceStatusService,
            INameService nameService)
        {
            this.cameraService = cameraService;
            this.deviceInfoCache = deviceInfoCache;
            this.nameService = nameService;

            selectedCamera = cameraService.TryGetCamera(cameraSelectionService.SelectedCameraId) ?? new NoCamera();

            cameraSelectionService.SelectedCameraChanged.Subscribe(HandleCameraSelectionChanged);

            // The filter reads selectedCamera on each notification rather than capturing it, so it
            // tracks whichever camera is selected now.
            deviceStatusService.StatusChanged
                .Where(status => status.SerialNumber == selectedCamera.SerialNumber && status.Status == DeviceStatus.Ok)
                .Subscribe(HandleDeviceStatusUpdated);

            nameService.CameraNameObservable
                .Where(n => n.CameraId == selectedCamera?.Id)
                .Subscribe(n => CameraName = n.Name);
        }

        public string CameraName
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string ModelName
        {
            get => Get<string>();
            private set => Set(value);
        }

        public bool IsMultiplePortDevice
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// Computed with no backing setter, so it refreshes only through
        /// NotifyAllPropertiesChanged; a VideoSourceIndex of 0 shows as port 1.
        /// </summary>
        public string VideoPort => Resources.Configuration_VideoPort.FormatInvariant(selectedCamera.VideoSourceIndex + 1);

        private void HandleCameraSelectionChanged(CameraId cameraId)
        {
            var camera = cameraService.TryGetCamera(cameraId);
            // Unknown ids are ignored, leaving the previous camera and its displayed data in
            // place.
            if (camera == default)
            {
                return;
            }

            selectedCamera = camera;

            CameraName = nameService.GetNameOrEmpty(selectedCamera.Id);

            // Needed so VideoPort, which has no setter of its own, reflects the new camera.
            NotifyAllPropertiesChanged();

            // Cleared first so the previous camera's model data is not shown while the lookup
            // below is pending.
            ResetDeviceInformation();
            SetDeviceInformationAsync(camera).FailOnFaulted();
        }

        private void HandleDeviceStatusUpdated(DeviceStatusChangedNotification connectionStatus)
        {
            NotifyAllPropertiesChanged();
        }

        private void ResetDeviceInformation()
        {
            ModelName = string.Empty;
            IsMultiplePortDevice = false;
        }

        private async Task SetDeviceInformationAsync(Camera camera)
        {
            var deviceInfo = await deviceInfoCache.GetDeviceInfoAsync(camera.SerialNumber);

            // The selection may have changed during the await; a result for a camera that is no
            // longer selected is dropped so an older lookup cannot overwrite a newer one.
            if (camera != selectedCamera)
            {
                return;
            }

            ModelName = deviceInfo.ModelName;
            IsMultiplePortDevice = deviceInfo.IsMultiplePortDevice;
        }

        /// <summary>
        /// Placeholder whose serial number is SerialNumber.Undefined, so the status filter only
        /// passes notifications for that undefined serial.
        /// </summary>
        private class NoCamera : Camera
        {
            public NoCamera()
                : base(default, SerialNumber.Undefined, default)
            {
            }
        }
    }
}
