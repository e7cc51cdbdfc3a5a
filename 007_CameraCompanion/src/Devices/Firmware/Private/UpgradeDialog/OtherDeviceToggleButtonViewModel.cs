/*
 * Backs the toggle button for an "other" device in the firmware upgrade dialog, and shows the
 * device's serial number as its name. While loaded, it listens to the device's connection changes
 * and configuration changes. On each change it recomputes DeviceState from the current values held
 * by the two status services.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CameraSnapshot;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration.ConfigurationTasks;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.ProductInfo;
using Telvonex.Core.Logging;
using System;
using System.Reactive.Linq;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal sealed class OtherDeviceToggleButtonViewModel : DeviceToggleButtonViewModel, IOtherDeviceToggleButtonViewModel
    {
        private readonly IConnectionStatusService connectionStatusService;
        private readonly IConfigurationStatusService configurationStatusService;
        private IDisposable? connectionStatusSubscription;
        private IDisposable? configurationStatusSubscription;

        public OtherDeviceToggleButtonViewModel(
            FirmwareUpgradeDevice firmwareUpgradeDevice,
            Func<CameraId, ICameraSnapshotViewModel> cameraSnapshotViewModelProvider,
            IConnectionStatusService connectionStatusService,
            IConfigurationStatusService configurationStatusService)
            : base(firmwareUpgradeDevice, cameraSnapshotViewModelProvider)
        {
            this.connectionStatusService = connectionStatusService;
            this.configurationStatusService = configurationStatusService;
            this.Name = firmwareUpgradeDevice.SerialNumber;
        }

        public ProductType ProductType => DeviceModelInfo.ProductType;

        public override void OnLoaded()
        {
            connectionStatusSubscription = connectionStatusService.ConnectionStatusChanged
                .Where(n => n.SerialNumber == SerialNumber)
                .Subscribe(_ => StatusUpdatedHandler());

            configurationStatusSubscription = configurationStatusService.DeviceStatusChanged
                .Where(n => n.SerialNumber == SerialNumber)
                .Subscribe(_ => StatusUpdatedHandler());

            // Sets the initial state right after subscribing, before any change arrives.
            StatusUpdatedHandler();
        }

        public override void OnUnloaded()
        {
            connectionStatusSubscription?.Dispose();
            configurationStatusSubscription?.Dispose();
            // Clearing the fields makes a second OnUnloaded call do nothing.
            connectionStatusSubscription = null;
            configurationStatusSubscription = null;
        }

        private void StatusUpdatedHandler()
        {
            // Starting from the current state means a connected device with no known configuration
            // status keeps the state it already had.
            var deviceState = DeviceState;

            // Cleared first so that the no-contact text goes away once the device is reachable
            // again.
            ConnectionInformationText = string.Empty;

            if (connectionStatusService.GetStatus(SerialNumber) != ConnectionStatus.Ok)
            {
                deviceState = DeviceState.Inaccessible;
                ConnectionInformationText = Properties.Resources.SearchStatus_NoContact;
            }
            else if (configurationStatusService.TryGetCurrentStatus(SerialNumber, out var status))
            {
                // Only Loading counts as Busy, and every other configuration status means Ready.
                deviceState = status.Status == ConfigurationStatus.Loading ?
                    DeviceState.Busy :
                    DeviceState.Ready;
            }

            if (deviceState != DeviceState)
            {
                DeviceState = deviceState;
                Log.Info($"DeviceState updated to {DeviceState} for '{SerialNumber}'.");
            }
        }
    }
}
