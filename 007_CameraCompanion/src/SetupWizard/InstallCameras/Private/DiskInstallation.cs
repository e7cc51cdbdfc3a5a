using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Devices.Storage.NetworkStorage;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
using CameraCompanion.Devices.Storage.SDCard;
using CameraCompanion.SetupWizard.Finish;
using Common.Mediating;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;

namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    /// <summary>
    /// Prepares SD card or network share storage for a device, depending on its capabilities and
    /// the kind of storage information given.
    /// </summary>
    internal class DiskInstallation : IDiskInstallation
    {
        private readonly IPrepareStorageService prepareStorageService;
        private readonly IIpAddressCache ipAddressCache;
        private readonly IMediator mediator;

        public DiskInstallation(IPrepareStorageService prepareStorageService, IIpAddressCache ipAddressCache, IMediator mediator)
        {
            this.prepareStorageService = prepareStorageService;
            this.ipAddressCache = ipAddressCache;
            this.mediator = mediator;
        }

        public async Task InstallDiskAsync(Device device, ProductType productType, IStorageInformation storageInformation, DeviceCapabilities deviceCapabilities, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(storageInformation);
            Parameter.RequiresNotNull(deviceCapabilities);

            // Init device that is supposed to install storage
            Device? deviceToInstall = null;
            // Only usable storage information selects a device; otherwise both the SD card and
            // network share steps are skipped.
            if (storageInformation is UsableStorageInformation)
            {
                deviceToInstall = device;
            }

            // ----------- Local Storage Handler ----------
            if (deviceCapabilities.HasLocalStorageSupport)
            {
                // The SD card step still runs only when the storage information is an SD card;
                // other types pass through it with no effect.
                if (deviceToInstall != null)
                {
                    Log.Info($"Installing storage on device {device}");
                    await InstallSdCardAsync(deviceToInstall, productType, storageInformation, ct);
                }
                else
                {
                    Log.Info("SD disk installation skipped for device {0}", device);
                }
            }

            // ----------- Network storage Handler ----------
            if (deviceCapabilities.HasNetworkStorageSupport && deviceToInstall != null)
            {
                // Runs after the SD card step, and only acts when the storage information is a
                // network share.
                await InstallNetworkShareAsync(deviceToInstall, productType, storageInformation, ct);
            }
            else
            {
                Log.Info("Network share installation skipped for device {0}", device);
            }

            Log.Info("Storage installation finished for device {0}", device);
        }

        private async Task InstallNetworkShareAsync(Device device, ProductType productType, IStorageInformation storageInformation, CancellationToken ct)
        {
            if (storageInformation is NetworkShareStorageInformation nshare)
            {
                NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.SettingUpNetworkShare);

                // The NVR address is refreshed from the cache first so the share is not installed
                // at an address the NVR no longer holds.
                IEnumerable<NetworkShareStorageInformation>? shareInfos = this.UpdateNvrIpAddresses(nshare);
                await this.PrepareNewNetworkShareAsync(device, productType, shareInfos, ct);
            }
        }

        /// <summary>
        /// Sometimes the ip-address of the source that you created the network share from, has changed during the install procedure.
        ///
        /// The Network Video Recorder (NVR) is the device that is always assigned the statically the ip-address when installing,
        /// so only if the NVR is the source we need to do an update of the IP-address.
        ///
        /// By updating the Ip-address now from the cached deviceAddressInformation (which is ALWAYS up-to-date) we can install the network-folder where the NVR stores its files.
        /// if we do not update it now, the ip-address from the networkShareStorageInformation could be old and we could install the network-folder with wrong ip-address.
        /// </summary>
        private IEnumerable<NetworkShareStorageInformation> UpdateNvrIpAddresses(NetworkShareStorageInformation networkShareStorageInformation)
        {
            // The list always holds exactly one entry, which the later single-element lookup
            // relies on.
            List<NetworkShareStorageInformation> networkShareStorageInformations = new List<NetworkShareStorageInformation>();
            if (networkShareStorageInformation is NvrShareStorageInfo nvrShareStorageInfo)
            {
                // The cached entry is dereferenced without a null check, so the NVR serial number
                // must already be in the cache.
                DeviceAddressInfo? NvrAddress = this.ipAddressCache.Get(nvrShareStorageInfo.NvrSerialNumber);

                // Only logs the change; the rebuilt share below uses the cached address whether or
                // not it differs.
                if (!nvrShareStorageInfo.ShareToInstall.Address.Equals(NvrAddress.Address))
                {
                    Log.Info($"NVR has changed IP address, updated {nvrShareStorageInfo.ShareToInstall.ShareName}.");
                }

                var nShare = nvrShareStorageInfo.ShareToInstall;

                /* Finding up-to-date ipadress from the cache, this guarantees that the IP-address that is used when
                 * installing is the right one. (Before it was just the Address-property from networkshareinformation which
                 * in worst case scenario could be an old ip-address that the NVR no longer uses.)
                 * Then updating the NvrShareInfo with correct ip-adress.
                 */
                var newNNshare = new NetworkShareInfo(nShare.NiceName, NvrAddress.Address, nShare.ShareName, nShare.UserName, nShare.Password);
                // A new share object is built rather than changing the one passed in, so the
                // caller's copy keeps its old address.
                var newNshare = new NvrShareStorageInfo(nvrShareStorageInfo.NvrSerialNumber, nvrShareStorageInfo.Name, newNNshare);

                networkShareStorageInformations.Add(newNshare);
            }
            else // add untouched if NOT NVR
            {
                networkShareStorageInformations.Add(networkShareStorageInformation);
            }

            return networkShareStorageInformations;
        }

        private async Task InstallSdCardAsync(Device device, ProductType productType, IStorageInformation storageInformation, CancellationToken ct)
        {
            if (storageInformation is SdCardStorageInformation sdCard)
            {
                this.NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.SettingUpSdCard);
                await this.PrepareSDCardAsync(device, productType, sdCard.DiskId, ct);
            }
        }

        /// <summary>
        /// Preparation failures are reported as an SD card error and logged, not rethrown, so the
        /// rest of the installation continues.
        /// </summary>
        private async Task PrepareSDCardAsync(Device device, ProductType productType, string diskId, CancellationToken ct)
        {
            try
            {
                await this.prepareStorageService.PrepareSDCardAsync(device, productType, diskId, ct, StorageConstants.DefaultMaxNumberOfDaysAllowedValue);
                Log.Info("Disk installation finished for device: {0}", device);
            }
            catch (PrepareStorageException ex)
            {
                NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.FailedToSetUpSdCard, StatusType.Error);
                Log.Warn("Failed to install SD Card storage for Device: {0}. Error: {1}".FormatInvariant(device, ex.Message));
            }
            catch (VapixException ex)
            {
                NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.FailedToSetUpSdCard, StatusType.Error);
                Log.Warn("Failed to install SD Card storage for Device: {0}. Error: {1}".FormatInvariant(device, ex.Message));
            }
        }

        private async Task PrepareNewNetworkShareAsync(Device device, ProductType productType, IEnumerable<NetworkShareStorageInformation> networkShareInfos, CancellationToken ct)
        {
            // Single throws unless exactly one distinct share remains; one entry is always passed
            // in here.
            NetworkShareStorageInformation storageInformation = networkShareInfos.Distinct().Single();

            try
            {
                await this.prepareStorageService.PrepareNewNetworkShareAsync(device, productType, storageInformation.ShareToInstall, ct, StorageConstants.DefaultMaxNumberOfDaysAllowedValue);
                Log.Info("Disk install finished for device: {0}", device);
            }
            catch (VapixException ex)
            {
                NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.FailedToSetUpNetworkShare, StatusType.Error);
                Log.Warn("Failed to install share for device: {0}. Error {1}.".FormatInvariant(device, ex.Message));
            }
            catch (PrepareStorageException ex)
            {
                NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.FailedToSetUpNetworkShare, StatusType.Error);
                Log.Warn("Failed to install share for device: {0}. Error {1}.".FormatInvariant(device, ex.Message));
            }
        }

        /// <summary>
        /// Progress updates default to trace level; failures pass the error level explicitly.
        /// </summary>
        private void NotifyInstallationProgressForDevice(Device device, DeviceInstallationStatus status, StatusType statusType = StatusType.Trace)
        {
            this.mediator.NotifyNewData(new DeviceInstallStatusNotification(device.SerialNumber, status, statusType));
        }
    }
}
