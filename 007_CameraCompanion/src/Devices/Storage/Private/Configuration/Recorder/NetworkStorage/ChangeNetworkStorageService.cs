/*
 * Points a camera's recording at a network share on a selected NVR and registers the camera with
 * the recorded video provider. When the NVR already in use is the one selected and its storage
 * configuration is healthy, that configuration is reused with only the retention days changed.
 * Otherwise the camera's existing share is unmounted and unbound, the share is prepared on the
 * NVR, time settings are installed on the camera and a new configuration is built. The chosen
 * configuration is then applied to every camera entry sharing the serial number.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Disks;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.NetworkStorage;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Installation;
using CameraCompanion.Devices.TimeSettings;
using CameraCompanion.Recordings.RecordedVideoProvider;
using Common;
using ProductType = CameraCompanion.Devices.ProductInfo.ProductType;
using Task = System.Threading.Tasks.Task;

namespace CameraCompanion.Devices.Storage.Private.Configuration.Recorder.NetworkStorage
{
    internal class ChangeNetworkStorageService : IChangeNetworkStorageService
    {
        /// <summary>
        /// Combined with the camera serial to form the share identifier used in the fallback share
        /// info.
        /// </summary>
        private const string ShareIdPrefix = "share_";
        private readonly INvrNetworkShareInstallationService nvrNetworkShareInstallationService;
        private readonly IChangeStorageConfigurationService changeStorageConfigurationService;
        private readonly ICameraService cameraService;
        private readonly ISelectedStorageService selectedStorageService;
        private readonly IIpAddressCache ipAddressCache;
        private readonly ISelectableNvrProvider selectableNvrProvider;
        private readonly IPrepareStorageService prepareStorageService;
        private readonly INameService nameService;
        private readonly IProductTypeService productTypeService;
        private readonly IRecordedVideoProviderService recordedVideoProviderService;
        private readonly ITimeInstallation timeInstallation;

        public ChangeNetworkStorageService(
            INvrNetworkShareInstallationService nvrNetworkShareInstallationService,
            IChangeStorageConfigurationService changeStorageConfigurationService,
            ICameraService cameraService,
            ISelectedStorageService selectedStorageService,
            IIpAddressCache ipAddressCache,
            ISelectableNvrProvider selectableNvrProvider,
            IPrepareStorageService prepareStorageService,
            INameService nameService,
            IProductTypeService productTypeService,
            IRecordedVideoProviderService recordedVideoProviderService,
            ITimeInstallation timeInstallation)
        {
            this.nvrNetworkShareInstallationService = nvrNetworkShareInstallationService;
            this.changeStorageConfigurationService = changeStorageConfigurationService;
            this.cameraService = cameraService;
            this.selectedStorageService = selectedStorageService;
            this.ipAddressCache = ipAddressCache;
            this.selectableNvrProvider = selectableNvrProvider;
            this.prepareStorageService = prepareStorageService;
            this.nameService = nameService;
            this.productTypeService = productTypeService;
            this.recordedVideoProviderService = recordedVideoProviderService;
            this.timeInstallation = timeInstallation;
        }

        public async Task InstallNetworkShareStorageAsync(
            Camera camera,
            SerialNumber selectedNvrSerialNumber,
            StorageConfiguration? currentStorageConfiguration,
            int maxNumberOfDays,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera);
            Parameter.RequiresNotNullOrWhiteSpace(selectedNvrSerialNumber);

            var currentStorage = await selectedStorageService.GetSelectedStorageAsync(camera.Id);
            // Only a NetworkShareStorage that yields an NVR serial counts; any other storage
            // compares as SerialNumber.Empty and so never matches the selection.
            var currentNvrSerial = currentStorage is NetworkShareStorage networkShareStorage
                                   && networkShareStorage.TryGetNvrSerialNumber(out var nvrSerialNumber)
                ? nvrSerialNumber
                : SerialNumber.Empty;

            Task<StorageConfiguration> task;
            // Reuse needs both an exact ordinal match of the NVR serial and a healthy
            // configuration; a different NVR or any disk or database problem leads to a fresh
            // preparation.
            if (((string)currentNvrSerial).Equals(selectedNvrSerialNumber, StringComparison.Ordinal) && IsNvrConfigurationOk(currentStorageConfiguration))
            {
                // The null-forgiving operator holds because IsNvrConfigurationOk returns false for
                // null. The caller's configuration object is modified in place.
                currentStorageConfiguration!.CleanUpMaxAgeForDisk = maxNumberOfDays;
                task = Task.FromResult(currentStorageConfiguration);
            }
            else
            {
                // Started here but awaited only after the camera list is built, so preparation
                // overlaps that work.
                task = PrepareNetworkShareInfoAsync(camera, selectedNvrSerialNumber, maxNumberOfDays, ct);
            }

            // Several Camera entries can share one serial number, and all of them get the same
            // storage configuration.
            var cameras = cameraService.Cameras
                .Where(c => c.SerialNumber == camera.SerialNumber)
                .ToList();

            await changeStorageConfigurationService.ChangeConfigurationAsync(cameras, await task, ct);
            // The camera serial is passed for both parameters.
            await recordedVideoProviderService.AddOrUpdateAsync(camera.SerialNumber, camera.SerialNumber, ct);
        }

        private async Task<StorageConfiguration> PrepareNetworkShareInfoAsync(
            Camera camera,
            SerialNumber nvrSerialNumber,
            int cleanupMaxAge,
            CancellationToken ct)
        {
            // A VapixException here is logged and swallowed so installation continues; other
            // exceptions propagate to the caller.
            try
            {
                var productType = productTypeService.Get(camera.SerialNumber);
                await prepareStorageService.UnmountAndUnbindExistingNetworkShareAsync(camera.Device, productType, ct);
            }
            catch (VapixException ex)
            {
                Log.Warn($"Failed to unmount and unbind existing network share. {ex.Message}");
            }
            // Time settings are installed on the camera with storage information built from the
            // same share info that goes into the returned configuration.
            var networkShareInfo = await InstallNvrAsync(nvrSerialNumber, camera.SerialNumber, ct);
            var networkShareStorageInformation = new NetworkShareStorageInformation(networkShareInfo);
            await timeInstallation
                .InstallTimeAsync(camera.Device, ProductType.Camera, networkShareStorageInformation, ct)
                .ConfigureAwait(false);
            return new StorageConfiguration(networkShareInfo) { CleanUpMaxAgeForDisk = cleanupMaxAge };
        }

        private async Task<NetworkShareInfo> InstallNvrAsync(SerialNumber nvrSerialNumber, SerialNumber cameraSerialNumber, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(nvrSerialNumber);
            Parameter.RequiresNotNullOrWhiteSpace(cameraSerialNumber);

            // For a camera serial of ABC123 this gives share_ABC123.
            var shareIdInfo = ShareIdPrefix + cameraSerialNumber;
            // Looked up before knowing whether the NVR is found, and used only by the fallback.
            var nvrIpAddress = ipAddressCache.Get(nvrSerialNumber);
            var nvrModel = await selectableNvrProvider.TryGetSelectableNvrAsync(nvrSerialNumber);

            NetworkShareInfo? networkShareInfo = null;
            if (nvrModel != null)
            {
                var nvrName = nameService.GetNameOrSerialNumber(nvrSerialNumber);

                var nvrInfo = new NvrDeviceStorageInfo(nvrModel, nvrName, cameraSerialNumber);
                networkShareInfo = await nvrNetworkShareInstallationService.PrepareStorageAsync(nvrInfo, cameraSerialNumber, ct);
            }
            else
            {
                Log.Warn($"Unable to find information for NVR with serial {nvrSerialNumber}");
            }

            // The fallback covers both an NVR missing from the selectable list and a null result
            // from PrepareStorageAsync; it builds share info from the cached NVR address, with the
            // share identifier in both its first and third arguments.
            return networkShareInfo ?? new NetworkShareInfo(shareIdInfo, nvrIpAddress.Address, shareIdInfo, string.Empty, null);
        }

        /// <summary>
        /// True only for a non-null configuration whose disk status is OK and that has no database
        /// error and whose disk is not full, read-only or locked.
        /// </summary>
        private static bool IsNvrConfigurationOk(StorageConfiguration? storageConfiguration)
        {
            return storageConfiguration != null &&
                   storageConfiguration.Disk.Status == DiskStatus.OK &&
                   !storageConfiguration.HasDatabaseError &&
                   !storageConfiguration.Disk.IsDiskFull &&
                   !storageConfiguration.Disk.IsDiskReadOnly &&
                   !storageConfiguration.Disk.IsDiskLocked;
        }
    }
}
