/*
 * Backs the recorder storage control for a camera whose current storage is a StreamStorage on an
 * NVR, showing its NVR name, status and size and applying retention changes when the dialog
 * finishes. OnLoadedAsync reads the NVR name and whether the stored configuration is healthy, and
 * that flag later chooses between a full reinstall and a retention update.
 * FinishStorageConfigurationAsync starts ApplyStorageChangesAsync without awaiting it, which
 * chains three ConfigureDeviceAsync calls across the camera and the NVR, refreshes the companion
 * storage configuration and sends telemetry. Each member that reads the storage does nothing
 * useful when the current storage is not a StreamStorage.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.Refresh;
using CameraCompanion.Devices.Storage.CompanionStorageService;
using CameraCompanion.Properties;
using Common;

namespace CameraCompanion.Devices.Storage.Private.Configuration.Recorder.FixedStreamStorage
{
    internal class FixedStreamStorageControlViewModel : ViewModelBase, IFixedStreamStorageControlViewModel
    {
        private readonly IStreamStorageService streamStorageService;
        private readonly INameService nameService;
        private readonly CameraCompanion.Configuration.Operations.IConfigurationService configurationService;
        private readonly IRefreshDeviceOperation refreshDeviceOperation;
        private readonly IDeviceService deviceService;
        private readonly ICompanionStorageConfigurationService companionStorageConfigurationService;
        private readonly Camera camera;
        private readonly IStorage currentStorage;
        /// <summary>
        /// Kept as a delegate so the day count is read at the moment changes are applied, not when
        /// the view model is built.
        /// </summary>
        private readonly Func<int> getMaxNumberOfDays;
        /// <summary>
        /// Set in OnLoadedAsync from the storage's IsOk flag; it switches StatusText to the
        /// reinstall message and makes ReinstallIfRequiredAsync install instead of only updating
        /// retention.
        /// </summary>
        private bool needToReinstall;

        public FixedStreamStorageControlViewModel(
            StorageControlParameters storageControlParameters,
            IStreamStorageService streamStorageService,
            INameService nameService,
            CameraCompanion.Configuration.Operations.IConfigurationService configurationService,
            IRefreshDeviceOperation refreshDeviceOperation,
            IDeviceService deviceService,
            ICompanionStorageConfigurationService companionStorageConfigurationService)
        {
            this.streamStorageService = streamStorageService;
            this.nameService = nameService;
            this.configurationService = configurationService;
            this.refreshDeviceOperation = refreshDeviceOperation;
            this.deviceService = deviceService;
            this.companionStorageConfigurationService = companionStorageConfigurationService;
            getMaxNumberOfDays = storageControlParameters.GetMaxNumberOfDays;
            camera = storageControlParameters.Camera;
            currentStorage = storageControlParameters.CurrentStorage;
            // Quota is used exactly when the disk CGI is not supported, as reported by the
            // parameters.
            UsesQuota = !storageControlParameters.SupportsDiskCgi;
        }

        public bool UsesQuota { get; }
        public string? NvrName
        {
            get => Get<string?>();
            set
            {
                Set(value);
                // StatusText and StorageSize are computed properties, so every property is
                // announced rather than only NvrName.
                NotifyAllPropertiesChanged();
            }
        }

        public string StatusText
        {
            get
            {
                // The reinstall message takes precedence over the status derived from the current
                // storage.
                if (needToReinstall)
                    return Resources.StorageDialogViewModel_NeedToReinstall;
                
                return StorageStatusTextConverter.GetStatusText(currentStorage);
            }
        }

        public string StorageSize => GetStorageSize();

        public string DisplayText => Resources.Storage_Recorder;

        public bool IsConfigurationOk => true;

        public Task<bool> FinishStorageConfigurationAsync()
        {
            if (currentStorage is StreamStorage streamStorage)
            {
                // The changes run in the background, so the method reports true before the device
                // configuration has completed.
                ApplyStorageChangesAsync(streamStorage).FailOnFaulted();
            }

            return Task.FromResult(true);
        }

        public bool IsStorageUsed()
        {
            return currentStorage is StreamStorage;
        }

        public override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();

            if (currentStorage is StreamStorage streamStorage)
            {
                NvrName = nameService.GetNameOrSerialNumber(streamStorage.NvrSerial);
                needToReinstall = !streamStorage.IsOk;
            }
            
            // Needed even though setting NvrName already notifies, because needToReinstall is
            // assigned afterwards and StatusText would otherwise show the stale value.
            NotifyAllPropertiesChanged();
        }

        public Task<bool> IsStorageAvailableAsync()
        {
            return Task.FromResult(true);
        }

        private async Task ApplyStorageChangesAsync(StreamStorage streamStorage)
        {
            // The first task runs the reinstall or retention update on the camera and then
            // refreshes it. The NVR task includes a wait on that task, and the second camera task
            // includes a wait on the NVR task, so the three are chained through these
            // WaitOperations.
            var deviceConfiguration = configurationService.ConfigureDeviceAsync(
                camera.SerialNumber,
                new DeviceOperation(
                    (_, _) => ReinstallIfRequiredAsync(streamStorage)),
                refreshDeviceOperation);
            var nvrConfiguration = configurationService.ConfigureDeviceAsync(
                streamStorage.NvrSerial,
                Actions.DoNothing,
                new WaitOperation(() => deviceConfiguration),
                refreshDeviceOperation);
            var cameraConfiguration = configurationService.ConfigureDeviceAsync(
                camera.SerialNumber,
                Actions.DoNothing,
                refreshDeviceOperation,
                new WaitOperation(() => nvrConfiguration));

            await Task.WhenAll(deviceConfiguration, nvrConfiguration, cameraConfiguration).ConfigureAwait(false);
            // Only the first camera task's result counts as success for telemetry; the NVR and
            // follow-up camera results are awaited but not inspected.
            var success = await deviceConfiguration.ConfigureAwait(false);

            // no need to wait on this
            companionStorageConfigurationService.RefreshConfigurationAsync(camera.SerialNumber, CancellationToken.None).FailOnFaulted();

            // The second flag records whether the configured day count differs from the storage's
            // current CleanupMaxAge, e.g. 30 configured against 14 stored gives true.
            StorageTelemetry.SendStorageChangedByStorageDialogTelemetry(
                false, 
                getMaxNumberOfDays() != streamStorage.CleanupMaxAge,
                success,
                GetModel(camera.SerialNumber),
                camera.SerialNumber,
                camera.VideoSourceIndex,
                GetModel(streamStorage.NvrSerial),
                streamStorage.NvrSerial);
        }

        private string GetModel(SerialNumber serialNumber)
        {
            if (!deviceService.TryGetDevice(serialNumber, out var device))
            {
                // Telemetry still gets a model string when the device is not known to the device
                // service.
                return "Unknown";
            }
            
            return device.Model;
        }

        private async Task ReinstallIfRequiredAsync(StreamStorage streamStorage)
        {
            // An unhealthy storage is installed again with the current day count; a healthy one
            // keeps its StorageId and only gets its retention time changed.
            if (needToReinstall)
            {
                await streamStorageService.InstallStorageAsync(camera.Device, streamStorage.NvrSerial, getMaxNumberOfDays(), CancellationToken.None).ConfigureAwait(false);
            }
            else
            {
                await streamStorageService.UpdateRetentionTimeAsync(camera.Device, streamStorage.NvrSerial, streamStorage.StorageId, getMaxNumberOfDays(), CancellationToken.None).ConfigureAwait(false);
            }
        }

        private string GetStorageSize()
        {
            if (currentStorage is StreamStorage streamStorage)
            {
                // The kilobyte total is scaled down by one million before formatting, e.g.
                // 500,000,000 KB becomes 500; non-stream storage yields an empty string.
                return StorageStatusTextConverter.FormatStorageSize(streamStorage.TotalSizeInKB / 1000000);
            }

            return string.Empty;
        }
    }
}
