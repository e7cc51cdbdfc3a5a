/*
 * Finds which NVRs hold a given device by reading each NVR's cached device list from
 * INvrDevicesCache and returning the NVRs whose list contains a match.
 */
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using CameraCompanion.Configuration.Caching.Nvr;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
using Common;

namespace CameraCompanion.Configuration.Caching.CacheService.Private
{
    internal class NvrDevicesCacheService : INvrDevicesCacheService
    {
        private readonly INvrService nvrService;
        private readonly INvrDevicesCache nvrDevicesCache;

        public NvrDevicesCacheService(
            INvrService nvrService,
            INvrDevicesCache nvrDevicesCache)
        {
            this.nvrService = nvrService;
            this.nvrDevicesCache = nvrDevicesCache;
        }

        public async Task<IImmutableList<Device>> GetStorageDevicesForDeviceAsync(SerialNumber serialNumber)
        {
            var altnativeDevices = ImmutableArray.CreateBuilder<Device>();
            // NVRs are visited one at a time, and each cache read is awaited before the next, so
            // the result keeps the order of nvrService.Devices; with no NVRs the result is empty.
            foreach (var device in nvrService.Devices)
            {
                var devices = await nvrDevicesCache.GetAsync(device.SerialNumber);
                // A match is any cached device whose MacAddress equals the serial number passed
                // in.
                if (devices.Contains(d => d.MacAddress == serialNumber))
                {
                    altnativeDevices.Add(device);
                }
            }

            return altnativeDevices.ToImmutable();
        }
    }
}
