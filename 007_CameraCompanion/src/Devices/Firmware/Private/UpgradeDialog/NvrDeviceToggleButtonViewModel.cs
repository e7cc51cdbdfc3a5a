/*
 * Toggle-button view model for a device identified by serial number. It derives DeviceState from
 * two sources, the connection status service and a status service made for this device, and lists
 * the cameras attached to the device. OnLoadedAsync subscribes to both sources, sets the initial
 * state, then loads camera snapshots and a count text; OnUnloadedAsync disposes the status service
 * and the connection subscription. Both run under one async lock, so an unload waits until a load
 * in progress has finished.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.ConnectedDevices;
using CameraCompanion.Properties;
using Common;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal class NvrDeviceToggleButtonViewModel : DeviceToggleButtonViewModel, INvrDeviceToggleButtonViewModel
    {
        private readonly ICameraService cameraService;
        private readonly INvrRelatedDevicesCacheService nvrRelatedDevicesService;
        private readonly INvrStatusService nvrStatusService;
        private readonly IConnectionStatusService connectionStatusService;

        /// <summary>
        /// Serialises OnLoadedAsync and OnUnloadedAsync, so disposal cannot interleave with a load
        /// that is still awaiting.
        /// </summary>
        private readonly AsyncLock loadingAsyncLock = new AsyncLock();

        private IEnumerable<Camera> connectedCameras;

        private IDisposable connectionStatusSubscription;

        public NvrDeviceToggleButtonViewModel(
            FirmwareUpgradeDevice firmwareUpgradeDevice,
            ICameraService cameraService,
            INvrRelatedDevicesCacheService nvrRelatedDevicesService,
            Func<CameraId, CameraCompanion.Cameras.CameraSnapshot.ICameraSnapshotViewModel> cameraSnapshotViewModelProvider,
            Func<SerialNumber, INvrStatusService> nvrStatusServiceProvider,
            IConnectionStatusService connectionStatusService) :
            base(firmwareUpgradeDevice, cameraSnapshotViewModelProvider)
        {
            this.cameraService = cameraService;
            this.nvrRelatedDevicesService = nvrRelatedDevicesService;
            this.connectionStatusService = connectionStatusService;
            // Each instance gets its own status service for this serial number and disposes it on
            // unload.
            nvrStatusService = nvrStatusServiceProvider(firmwareUpgradeDevice.SerialNumber);
            Name = (string)firmwareUpgradeDevice.SerialNumber;
        }

        public string ConnectedCamerasText
        {
            get => Get<string>();
            private set => Set(value);
        }

        public override async Task OnLoadedAsync()
        {
            using (await loadingAsyncLock.LockAsync(CancellationToken.None))
            {
                connectionStatusSubscription = connectionStatusService.ConnectionStatusChanged
                    .Where(n => n.SerialNumber == SerialNumber)
                    .Subscribe(_ => NvrStatusUpdatedHandler());

                (await nvrStatusService.RegisterStatusChangedAsync())
                    .Subscribe(_ => NvrStatusUpdatedHandler());
                // Called once directly, so DeviceState is set even if neither source emits after
                // subscribing.
                NvrStatusUpdatedHandler();

                Log.Info($"Collecting information and taking snapshots for NVR {SerialNumber}.");
                connectedCameras = await GetConnectedCamerasAsync();
                LoadSnapshots(connectedCameras);
                // The count comes from SnapshotViewModels after LoadSnapshots and is formatted
                // into the localised connected-cameras text.
                ConnectedCamerasText = Resources.FirmwareUpgradeNvr_Connected_cameras.FormatUI(SnapshotViewModels.Count);
            }
        }

        public override async Task OnUnloadedAsync()
        {
            using (await loadingAsyncLock.LockAsync(CancellationToken.None))
            {
                nvrStatusService.Dispose();
                connectionStatusSubscription?.Dispose();
            }
        }

        private void NvrStatusUpdatedHandler()
        {
            // Connection status wins. Anything other than Ok gives Inaccessible with the
            // no-contact text, and the status service is not consulted. With Ok, IsOkToUpgrade
            // false gives Busy and otherwise Ready, both with empty text; for example, an Ok
            // connection with IsOkToUpgrade false yields Busy.
            ConnectionInformationText = string.Empty;

            var newDeviceState = DeviceState.Ready;
            if (connectionStatusService.GetStatus(SerialNumber) != ConnectionStatus.Ok){
                newDeviceState = DeviceState.Inaccessible;
                ConnectionInformationText = Resources.SearchStatus_NoContact;
            }
            else
            {
                var statusResult = nvrStatusService.IsDeviceAndConnectedCamerasReady();

                if (statusResult.IsOkToUpgrade == false)
                {
                    newDeviceState = DeviceState.Busy;
                }
            }

            // DeviceState is written, and the change logged, only when the new state differs, so
            // repeated notifications with the same outcome leave it untouched.
            if (newDeviceState != DeviceState)
            {
                DeviceState = newDeviceState;
                Log.Info($"DeviceState updated to {DeviceState} for NVR {SerialNumber}.");
            }
        }

        private async Task<IEnumerable<Camera>> GetConnectedCamerasAsync()
        {
            var affectedDevices = await nvrRelatedDevicesService.GetAffectedDevicesAsync(SerialNumber);
            // A null result from the related-devices service gives an empty list. Otherwise the
            // cameras of each affected device are flattened into one sequence.
            return affectedDevices?.SelectMany(cameraService.GetCamerasForDevice) ?? new List<CameraCompanion.Cameras.Camera>();
        }
    }
}
