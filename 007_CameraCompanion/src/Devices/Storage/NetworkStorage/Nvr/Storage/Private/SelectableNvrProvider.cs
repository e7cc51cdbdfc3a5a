/*
 * Builds a SelectableNvr for an NVR in one of two ways. The first queries the device live for its
 * storage devices, the devices connected to its switch, and its capabilities. The second reads the
 * same three pieces from caches keyed by serial number. Both return null instead of throwing in
 * their expected failure cases: a VAPIX error for the live path, and a serial not in the current
 * session for the cached path. In both paths the three pieces go straight into the SelectableNvr
 * constructor together with the device.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.Vapix;
using CameraCompanion.Configuration.Caching.Nvr;
using CameraCompanion.Devices.Nvr.Storage;
using CameraCompanion.Devices.Nvr.System;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.ConnectedDevices;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using Common;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Private
{
    internal class SelectableNvrProvider : ISelectableNvrProvider
    {
        private readonly IDeviceFactory deviceFactory;
        private readonly INvrStorageApiService nvrStorageApiService;
        private readonly INvrConnectedDevicesService nvrConnectedDevicesService;
        private readonly INvrSystemService nvrSystemService;
        private readonly INvrDevicesCache nvrDevicesCache;
        private readonly INvrDirectlyConnectedDevicesCache nvrDirectlyConnectedDevicesCache;
        private readonly INvrCapabilitiesCache nvrCapabilitiesCache;
        private readonly IDeviceService deviceService;

        public SelectableNvrProvider(
            IDeviceFactory deviceFactory,
            INvrStorageApiService nvrStorageApiService,
            INvrConnectedDevicesService nvrConnectedDevicesService,
            INvrSystemService nvrSystemService,
            INvrDevicesCache nvrDevicesCache,
            INvrDirectlyConnectedDevicesCache nvrDirectlyConnectedDevicesCache,
            INvrCapabilitiesCache nvrCapabilitiesCache,
            IDeviceService deviceService)
        {
            this.deviceFactory = deviceFactory;
            this.nvrStorageApiService = nvrStorageApiService;
            this.nvrConnectedDevicesService = nvrConnectedDevicesService;
            this.nvrSystemService = nvrSystemService;
            this.nvrDevicesCache = nvrDevicesCache;
            this.nvrDirectlyConnectedDevicesCache = nvrDirectlyConnectedDevicesCache;
            this.nvrCapabilitiesCache = nvrCapabilitiesCache;
            this.deviceService = deviceService;
        }

        /// <summary>
        /// The three queries run one after another, so a failure in any of them stops the rest.
        /// </summary>
        public async Task<SelectableNvr> TryGetSelectableNvrAsync(Device device, CancellationToken ct)
        {
            device.RequiresNotNull();

            try
            {
                var existingDevicesOnNvr = await nvrStorageApiService.ListStorageDevicesAsync(device, ct);
                var devicesConnectedToSwitch = await nvrConnectedDevicesService.GetDevicesAsync(device, ct);
                var capabilities = await nvrSystemService.GetCapabilitiesAsync(device, ct);

                return new SelectableNvr(
                           device,
                           existingDevicesOnNvr,
                           devicesConnectedToSwitch,
                           capabilities);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to contact NVR {device}. {e}");
                return null;
            }
        }

        /// <summary>
        /// This overload makes no network calls of its own. Everything comes from caches, and the
        /// device is rebuilt from the serial through the factory.
        /// </summary>
        public async Task<SelectableNvr> TryGetSelectableNvrAsync(SerialNumber serialNumber)
        {
            ((string)serialNumber).RequiresNotNullOrWhiteSpace();

            // The session check comes before any cache read, so serials outside the current
            // session never touch the caches.
            if (!deviceService.IsSerialNumberInSession(serialNumber))
                return null;

            // The storage-device cache is keyed by the string form of the serial, while the other
            // two caches take the SerialNumber itself.
            var existingDevices = await nvrDevicesCache.GetAsync((string)serialNumber);
            var directlyConnectedDevices = await nvrDirectlyConnectedDevicesCache.GetAsync(serialNumber);
            // Capabilities use TryGetAsync, unlike the other two caches, and its result is passed
            // to SelectableNvr unchanged.
            var capabilities = await nvrCapabilitiesCache.TryGetAsync(serialNumber);

            var device = deviceFactory.Create(serialNumber);

            return new SelectableNvr(
                       device,
                       existingDevices,
                       directlyConnectedDevices,
                       capabilities);
        }
    }
}
