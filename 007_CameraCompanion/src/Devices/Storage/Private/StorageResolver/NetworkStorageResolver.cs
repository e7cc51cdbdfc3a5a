/*
 * Builds a NetworkShareStorage for a camera whose selected disk is a network share, and returns
 * null when no disk is selected, the disk is not a network share, or no share is cached for the
 * camera's serial number. The result combines the selected disk, the cached share, the disk's
 * cached recording status and the serial number of an NVR whose cached IPv6 address equals the
 * share address.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.Configuration.Caching.Nvr;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.NetworkStorage.ListShares;
using CameraCompanion.Recordings.Cache;
using Common;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.Private.StorageResolver
{
    internal class NetworkStorageResolver : INetworkStorageResolver
    {
        private readonly IDeviceRecordingStatusCache deviceRecordingStatusCache;
        private readonly INetworkShareCache networkShareCache;
        private readonly INvrIpv6Cache nvrIpv6Cache;
        private readonly IDeviceService deviceService;
        private readonly ISelectedDiskService selectedDiskService;

        public NetworkStorageResolver(
            IDeviceRecordingStatusCache deviceRecordingStatusCache, 
            INetworkShareCache networkShareCache, 
            INvrIpv6Cache nvrIpv6Cache,
            IDeviceService deviceService,
            ISelectedDiskService selectedDiskService
            )
        {
            this.deviceRecordingStatusCache = deviceRecordingStatusCache;
            this.networkShareCache = networkShareCache;
            this.nvrIpv6Cache = nvrIpv6Cache;
            this.deviceService = deviceService;
            this.selectedDiskService = selectedDiskService;
        }

        public async Task<IStorage> TryGetAsync(Cameras.Camera camera)
        {
            var selectedDisk = await selectedDiskService.TryGetSelectedDiskAsync(camera);

            if (selectedDisk is null)
            {
                return null;
            }
            
            if (selectedDisk.IsNetworkShare)
            {
                var networkShare = await networkShareCache.GetNetworkShareAsync(camera.SerialNumber);
                if (networkShare == null)
                {
                    return null;
                }

                // Looked up by camera id and disk id; its HasStorageError flag decides whether the
                // storage is reported as available.
                var diskRecordStatus = await deviceRecordingStatusCache
                                        .GetDiskRecordStatusAsync(camera.Id, selectedDisk.Id);

                var networkShareAddress = networkShare.Address;
                // Yields the matching NVR's serial number as a string, or null when no NVR's
                // cached IPv6 address matches the share address.
                var nvrInNetworkShareIpAddress = await TryRetrieveNvrWithAddressAsync(networkShareAddress);

                // Availability is the negation of HasStorageError, so a disk with a storage error
                // still produces a storage object, marked unavailable.
                return new NetworkShareStorage(networkShareAddress, selectedDisk, !diskRecordStatus.HasStorageError, networkShare, (SerialNumber)nvrInNetworkShareIpAddress);
            }            
            return null;
        }

        private async Task <string> TryRetrieveNvrWithAddressAsync(string address)
        {
            var nvrDevices = deviceService.GetDevices(ProductType.PritaRo);

            // NVRs are checked one at a time in the order GetDevices returns them, awaiting one
            // cache lookup per device, and the first match wins.
            foreach (CompanionDevice nvrDevice in nvrDevices)
            {
                var nvrIpV6Info = await nvrIpv6Cache.TryGetAsync(nvrDevice.SerialNumber);

                // Plain ordinal string equality, so two differently written forms of one IPv6
                // address do not match; a device without cached IPv6 info compares as null and
                // matches only a null address.
                if (nvrIpV6Info?.Ipv6Address == address)
                {
                    return (string)nvrDevice.SerialNumber;
                }
            }

            return null;
        }
    }
}
