/*
 * Answers questions about NVR capabilities, hardware ID, firmware and used storage, and on each
 * call chooses between newer device APIs and the legacy NVR info wrapper. Each public method first
 * asks apiService whether disk-management or basic-device-info is available and takes the newer
 * path if it is. Disk figures come from the first disk whose ID is HDD_DISK. The extended-storage
 * setting is read once in the constructor, so later changes to it do not reach an existing
 * instance.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Firmware.FirmwareInfo;
using CameraCompanion.Devices.Api;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.Disks;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using CameraCompanion.Wrappers.Vapix.BasicDeviceInformation;
using CameraCompanion.Wrappers.Vapix.Disks;
using CameraCompanion.Wrappers.Vapix.Nvr.Disk;
using Parameter = Telvonex.Core.Contracts.Parameter;

namespace CameraCompanion.Devices.Nvr.System.Private
{
    internal sealed class NvrSystemService : INvrSystemService
    {
        /// <summary>
        /// These are the device limits reported on the disk-management path: 8 normally and 12 when
        /// extended storage is on.
        /// </summary>
        private const int MaxDevicesRecordersUsingDiskCgi = 8;
        private const int ExtendedMaxDevicesRecordersUsingDiskCgi = 12;
        private const string DiskManagementApiName = "disk-management";
        private const string BasicDeviceInformationApiName = "basic-device-info";
        private const string HddDiskId = "HDD_DISK";

        private readonly IApiService apiService;
        private readonly INvrInfoClientWrapper nvrInfoClientWrapper;
        private readonly IBasicDeviceInformationClientWrapper basicDeviceInformationClientWrapper;
        private readonly IDiskClientWrapper diskClientWrapper;
        private readonly IDiskInformationClientWrapper diskInformationClientWrapper;
        private readonly bool isExtendedStorage;

        public NvrSystemService(
            IApiService apiService,
            INvrInfoClientWrapper nvrInfoClientWrapper,
            IBasicDeviceInformationClientWrapper basicDeviceInformationClientWrapper,
            IDiskClientWrapper diskClientWrapper,
            IDiskInformationClientWrapper diskInformationClientWrapper,
            IExtendedStorageSetting extendedStorageSetting)
        {
            this.apiService = apiService;
            this.nvrInfoClientWrapper = nvrInfoClientWrapper;
            this.basicDeviceInformationClientWrapper = basicDeviceInformationClientWrapper;
            this.diskClientWrapper = diskClientWrapper;
            this.diskInformationClientWrapper = diskInformationClientWrapper;

            isExtendedStorage = extendedStorageSetting.Value;
        }

        public async Task<NvrCapabilitiesInfo> GetCapabilitiesAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            // When disk-management is available, the maximum comes from the constants rather than
            // from the device, and the third value is always true.
            if (await apiService.IsApiAvailableAsync(device, DiskManagementApiName, ct).ConfigureAwait(false))
            {
                // Some systems can record 8 streams when the well-tested set of three cameras
                // running at 1080p25 is used. This set was used to ensure that the indicated
                // maximum number of devices were supported.
                int maxDevices = isExtendedStorage ? ExtendedMaxDevicesRecordersUsingDiskCgi : MaxDevicesRecordersUsingDiskCgi;

                // GetStorageCapacityAsync returns 0 instead of throwing on a disk error, so
                // capabilities are still returned, with zero capacity.
                int storageCapacity = await GetStorageCapacityAsync(device, ct).ConfigureAwait(false);

                return new NvrCapabilitiesInfo(
                    maxDevices,
                    storageCapacity,
                    true);
            }
            else
            {
                return await nvrInfoClientWrapper.GetCapabilitiesAsync(device, ct).ConfigureAwait(false);
            }
        }

        public async Task<HardwareId> GetHardwareIdAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            if (await apiService.IsApiAvailableAsync(device, BasicDeviceInformationApiName, ct).ConfigureAwait(false))
            {
                // Hardware ID and firmware come from the same full property read; on the legacy
                // path the hardware ID arrives as a plain string and is wrapped in HardwareId.
                return (await basicDeviceInformationClientWrapper.GetAllPropertiesAsync(device, ct).ConfigureAwait(false)).HardwareId;
            }
            else
            {
                string hardwareId = await nvrInfoClientWrapper.GetHardwareIdAsync(device, ct).ConfigureAwait(false);

                return new HardwareId(hardwareId);
            }
        }

        public async Task<string> GetFirmwareVersionAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            if (await apiService.IsApiAvailableAsync(device, BasicDeviceInformationApiName, ct).ConfigureAwait(false))
            {
                return (await basicDeviceInformationClientWrapper.GetAllPropertiesAsync(device, ct).ConfigureAwait(false)).FirmwareVersion;
            }
            else
            {
                return await nvrInfoClientWrapper.GetFirmwareVersionAsync(device, ct);
            }
        }

        public async Task<uint> GetUsedStorageCapacityAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            if (await apiService.IsApiAvailableAsync(device, DiskManagementApiName, ct).ConfigureAwait(false))
            {
                // Unlike GetStorageCapacityAsync, this method does not catch DeviceDiskException,
                // so a failure while listing disks reaches the caller.
                var disks = (await diskClientWrapper.ListDisksAsync(device, ProductType.PritaRo, ct).ConfigureAwait(false))
                    .Where(d => d.Id == HddDiskId)
                    .ToImmutableArray();
                if (disks.Length > 1)
                {
                    Log.Info(
                        $"{device} has more than one HDD disk. " +
                        $"Using first disk to get used storage capacity.");
                }

                var disk = disks.FirstOrDefault();
                if (disk is not null)
                {
                    // Used size is total minus free, clamped at zero, then divided by 1024 with
                    // integer division: a total of 1,000,000 and free space of 400,000 give
                    // 600,000, which becomes 585.
                    long usedSize = disk.TotalSize - disk.FreeSize;
                    return usedSize < 0
                        ? 0
                        : (uint)(usedSize / 1024);
                }
                else
                {
                    Log.Warn($"{HddDiskId} disk missing on {device}.");
                    // A missing HDD disk yields zero rather than an error, after a warning is
                    // logged.
                    return 0;
                }
            }
            else
            {
                var diskInformation = await diskInformationClientWrapper.GetDiskInformationAsync(device, ct).ConfigureAwait(false);
                // The legacy path returns the disk information's used capacity as it is, with no
                // conversion.
                return diskInformation.UsedCapacity;
            }
        }

        /// <summary>
        /// Returns the first HDD disk's total size divided by 1024, so 2,048,000 gives 2000. It
        /// returns 0 when there is no such disk or when listing throws DeviceDiskException; any
        /// other exception still propagates.
        /// </summary>
        private async Task<int> GetStorageCapacityAsync(Device device, CancellationToken ct)
        {
            try
            {
                var disks = (await diskClientWrapper.ListDisksAsync(device, ProductType.PritaRo, ct).ConfigureAwait(false))
                    .Where(d => d.Id == HddDiskId)
                    .ToImmutableArray();
                if (disks.Length > 1)
                {
                    Log.Info(
                        $"{device} has more than one HDD disk. " +
                        $"Using first disk to get storage capacity.");
                }

                var disk = disks.FirstOrDefault();
                if (disk is not null)
                {
                    return (int)(disk.TotalSize / 1024);
                }
                else
                {
                    Log.Warn($"{HddDiskId} disk missing on {device}.");
                }
            }
            catch (DeviceDiskException e)
            {
                Log.Warn($"Was unable to retrieve disk information for {device}. {e}.");
            }

            return 0;
        }
    }
}
