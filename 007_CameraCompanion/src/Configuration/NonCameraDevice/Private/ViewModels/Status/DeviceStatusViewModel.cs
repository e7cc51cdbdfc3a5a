/*
 * Tracks one device's status, configuration status and, while the device is in maintenance, the
 * description of its ongoing operation. It does this by filtering two service streams to the
 * serial number given at construction. DeviceStatus is first read from GetStatus and then replaced
 * by each status notification. Each configuration notification sets ConfigurationStatus and
 * recomputes Description. Dispose ends both subscriptions.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration.ConfigurationTasks;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices.Status;
using Common;
using System;
using System.Linq;
using System.Reactive.Linq;
using Telvonex.UI.Mvvm;
using Telvonex.Core.Logging;

namespace CameraCompanion.Configuration.NonCameraDevice.Private.ViewModels.Status
{
    internal class DeviceStatusViewModel : ViewModelBase, IDeviceStatusViewModel
    {
        private readonly IMaintenanceStatusService maintenanceStatusService;
        private readonly IDisposable configurationStatusSubscription;
        private readonly IDisposable statusSubscription;
        private readonly ILog log = Log.Create();

        public DeviceStatusViewModel(
            SerialNumber serialNumber,
            IConfigurationStatusService configurationStatusService,
            IMaintenanceStatusService maintenanceStatusService,
            IDeviceStatusService deviceStatusService)
        {
            this.maintenanceStatusService = maintenanceStatusService;

            // The serial number is converted to a string and checked for null, empty or white
            // space.
            Parameter.RequiresNotNullOrWhiteSpace((string)serialNumber);

            log.Debug($"Created for {serialNumber}");

            configurationStatusSubscription = configurationStatusService.DeviceStatusChanged
              .Where(n => n.SerialNumber == serialNumber)
              .Subscribe(OnStatusChanged);

            statusSubscription = deviceStatusService.StatusChanged
              .Where(n => n.SerialNumber == serialNumber)
              .Subscribe(UpdateStatus);

            // Because the subscriptions above exist before this read, a change arriving right
            // after the read still updates DeviceStatus.
            DeviceStatus = deviceStatusService.GetStatus(serialNumber);
        }

        public DeviceStatus DeviceStatus { get => Get<DeviceStatus>(); private set => Set(value); }

        public string Description { get => Get<string>(); private set => Set(value); }

        public ConfigurationStatus ConfigurationStatus { get => Get<ConfigurationStatus>(); private set => Set(value); }

        public void Dispose()
        {
            log.Debug("Disposing");
            configurationStatusSubscription.Dispose();
            statusSubscription.Dispose();
        }

        private void UpdateStatus(DeviceStatusChangedNotification notification)
        {
            DeviceStatus = notification.Status;
        }

        private void OnStatusChanged(DeviceConfigurationStatusNotification configurationStatusNotification)
        {
            ConfigurationStatus = configurationStatusNotification.Status;

            // Outside maintenance the description is cleared even if an operation is ongoing, and
            // nothing is logged.
            if (!maintenanceStatusService.IsInMaintenance(configurationStatusNotification.SerialNumber))
            {
                Description = string.Empty;
                return;
            }

            // The first ongoing operation supplies the text. For operations [A Completed, B
            // Ongoing, C Ongoing], Description becomes B's. With none ongoing, or a null
            // description, it becomes empty.
            Description = configurationStatusNotification.ConfigurationOperations
                .FirstOrDefault(operation => operation.Status == OperationStatus.Ongoing)?.Description ?? string.Empty;

            log.Debug($"Progress text: {Description}");
        }
    }
}
