/*
 * Backs the toggle button for a camera device in the firmware upgrade dialog. The button's name,
 * extra-camera count and readiness all come from the device's cameras. The constructor sets Name
 * and CameraCountText once, from the cameras known at construction, and loads their snapshots.
 * OnLoaded captures the camera ids, subscribes to configuration changes for each camera and to
 * connection changes for the device, then computes the state once. OnUnloaded releases those
 * subscriptions. Both kinds of change end in UpdateDeviceState, which combines the device's
 * connection status with the configuration status of each camera.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CameraSnapshot;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration.ConfigurationTasks;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.ProductInfo;
using Telvonex.Core.Logging;
using CameraCompanion.Devices.Name;
using Common;
using Common.Extensions;
using System.Reactive.Linq;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal class CameraDeviceToggleButtonViewModel : DeviceToggleButtonViewModel, ICameraDeviceToggleButtonViewModel
    {
        private readonly ICameraService cameraService;
        private readonly IConnectionStatusService connectionStatusService;
        private readonly INameService nameService;
        private readonly IConfigurationStatusService configurationStatusService;
        private IDisposable? connectionStatusSubscription;
        private IEnumerable<CameraId>? cameraIds;
        /// <summary>
        /// Starts empty so that OnUnloaded has nothing to dispose if OnLoaded never ran.
        /// </summary>
        private IReadOnlyList<IDisposable> deviceConfigurationStatusSubscriptions = new List<IDisposable>();

        public CameraDeviceToggleButtonViewModel(
            FirmwareUpgradeDevice deviceModelInfo,
            ICameraService cameraService,
            IConnectionStatusService connectionStatusService,
            INameService nameService,
            IConfigurationStatusService configurationStatusService,
            Func<CameraId, ICameraSnapshotViewModel> cameraSnapshotViewModelProvider)
            : base(deviceModelInfo, cameraSnapshotViewModelProvider)
        {
            this.cameraService = cameraService;
            this.nameService = nameService;
            this.connectionStatusService = connectionStatusService;
            this.configurationStatusService = configurationStatusService;

            var cameras = cameraService.GetCamerasForDevice(SerialNumber).ToList();
            // Example: cameras named "Lobby" and "Door" give "Lobby, Door", and a device with no
            // cameras shows its serial number.
            Name = string.Join(", ", GetCameraNames(SerialNumber, cameras));
            // Example: three cameras give "+2", while one camera or none gives an empty text.
            CameraCountText = cameras.Count > 1 ? "+{0}".FormatUI(cameras.Count - 1) : string.Empty;

            LoadSnapshots(cameraService.GetCamerasForDevice(SerialNumber));
        }

        public string CameraCountText { get; }

        public ICameraSnapshotViewModel? CameraSnapshotViewModel => SnapshotViewModels?.FirstOrDefault();

        public override void OnLoaded()
        {
            Log.Info($"Collecting snapshots and state for {SerialNumber}.");
            ToolTip = string.Empty;

            
            // Stored for UpdateDeviceState, which reads it on every update, so it must be set
            // before that method handles a connected device.
            cameraIds = cameraService.GetCamerasForDevice(SerialNumber).Select(c => c.Id);
            // Creates one filtered subscription per camera, and each change re-evaluates the whole
            // device rather than using the notification's contents.
            deviceConfigurationStatusSubscriptions = cameraIds
                .Select(cameraId => configurationStatusService.CameraConfigurationStatusChanged
                    .Where(n => n.CameraId == cameraId)
                    .Subscribe(ConfigurationStatusChangedHandler))
                .ToList();
            
            connectionStatusSubscription = connectionStatusService.ConnectionStatusChanged
                .Where(n => n.SerialNumber == SerialNumber)
                .Subscribe(HandleConnectionStatusChanged);

            // Computes the state once here, so the button has a state before any change
            // notification arrives.
            var connectionStatus = connectionStatusService.GetStatus(SerialNumber);
            UpdateDeviceState(connectionStatus);
        }

        public override void OnUnloaded()
        {
            foreach (var subscription in deviceConfigurationStatusSubscriptions)
                subscription?.Dispose();
            connectionStatusSubscription?.Dispose();
        }

        private void HandleConnectionStatusChanged(ConnectionStatusChangedNotification notification)
        {
            UpdateDeviceState(notification.NewStatus);
        }

        private void ConfigurationStatusChangedHandler(CameraConfigurationStatusNotification notification)
        {
            // The notification only says that a camera changed, so the connection status is read
            // again and the combined state uses current values.
            var connectionStatus = connectionStatusService.GetStatus(SerialNumber);
            UpdateDeviceState(connectionStatus);
        }

        private void UpdateDeviceState(ConnectionStatus connectionStatus)
        {
            DeviceState deviceState;
            // A device that is not connected is Inaccessible whatever its cameras' configuration.
            if (connectionStatus != ConnectionStatus.Ok)
            {
                deviceState = DeviceState.Inaccessible;
                ConnectionInformationText = Properties.Resources.SearchStatus_NoContact;
            }
            else
            {
                // Cameras with no known status are skipped; if none have one, the device counts as
                // Ready.
                var statusList = cameraIds!.Select(id => configurationStatusService.TryGetCurrentStatus(id))
                    .Where(status => status != null)
                    .ToList()!;
                
                ConnectionInformationText = string.Empty;
                // Any single camera still loading keeps the whole device Busy.
                deviceState = statusList.Any(cs => cs.Status == ConfigurationStatus.Loading)
                    ? DeviceState.Busy
                    : DeviceState.Ready;
            }

            // Setting and logging only on a real change avoids repeated log lines when the state
            // stays the same.
            if (deviceState != DeviceState)
            {
                DeviceState = deviceState;
                Log.Info($"DeviceState updated to {DeviceState} for {SerialNumber}.");
            }
        }

        /// <summary>
        /// Cameras without a name from nameService are dropped, so if every camera is unnamed, Name
        /// becomes an empty string. The serial number is used only when the device has no cameras
        /// at all.
        /// </summary>
        private IReadOnlyList<string> GetCameraNames(SerialNumber serialNumber, IReadOnlyCollection<Camera> cameras) =>
            cameras.Any() ?
                cameras.Select(camera => nameService.TryGetName(camera.Id, out var name) ? name : null)
                    .Where(name => name != null)!
                    .ToReadOnlyList<string>() : (IReadOnlyList<string>)new List<string> { serialNumber };
    }
}
