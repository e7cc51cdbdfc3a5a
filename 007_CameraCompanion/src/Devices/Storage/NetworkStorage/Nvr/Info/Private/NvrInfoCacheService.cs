/*
 * Assembles a BasicAccessibleNvrInfo for an NVR serial number from several per-serial caches, but
 * only when the device service knows that serial. Basic device info, capabilities and IPv4 info
 * are mandatory: if any of them comes back null, a warning is logged and null is returned, so
 * callers must handle null. IPv6 info falls back to Ipv6Info.Unknown, and the two device lists are
 * passed through as returned.
 */
namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info.Private
{
    using System;
    using System.Threading.Tasks;
    using Telvonex.Core.Logging;
    using global::Common;
    using Configuration.Caching.Nvr;
    using ConnectedDevices;
    using NetworkSettings.NetworkAddress;
    using Storage;

    internal class NvrInfoCacheService : INvrInfoCacheService
    {
        private readonly INvrBasicDeviceInfoCache nvrBasicDeviceInfoCache;
        private readonly INvrDirectlyConnectedDevicesCache directlyConnectedDevicesCache;
        private readonly INvrDevicesCache nvrDevicesCache;
        private readonly INvrCapabilitiesCache nvrCapabilitiesCache;
        private readonly IDeviceService deviceService;
        private readonly IDeviceFactory deviceFactory;
        private readonly INvrIpv6Cache nvrIpv6Cache;
        private readonly INvrIpv4Cache nvrIpv4Cache;

        public NvrInfoCacheService(
            IDeviceService deviceService,
            IDeviceFactory deviceFactory,
            INvrBasicDeviceInfoCache nvrBasicDeviceInfoCache,
            INvrDirectlyConnectedDevicesCache directlyConnectedDevicesCache,
            INvrDevicesCache nvrDevicesCache,
            INvrCapabilitiesCache nvrCapabilitiesCache,
            INvrIpv6Cache nvrIpv6Cache,
            INvrIpv4Cache nvrIpv4Cache)
        {
            this.nvrBasicDeviceInfoCache = nvrBasicDeviceInfoCache;
            this.directlyConnectedDevicesCache = directlyConnectedDevicesCache;
            this.nvrDevicesCache = nvrDevicesCache;
            this.nvrCapabilitiesCache = nvrCapabilitiesCache;
            this.deviceService = deviceService;
            this.deviceFactory = deviceFactory;
            this.nvrIpv6Cache = nvrIpv6Cache;
            this.nvrIpv4Cache = nvrIpv4Cache;
        }

        public async Task<BasicAccessibleNvrInfo> TryGetBasicNvrInfoAsync(SerialNumber serialNumber)
        {
            // The device found here is discarded, and the result's Device is built fresh by
            // deviceFactory below. An unknown serial returns null without logging.
            if (deviceService.TryGetDevice(serialNumber, out var _))
            {
                // Basic info is checked first, so a missing entry stops the method before any
                // other cache is queried.
                var basicDeviceInformation = await nvrBasicDeviceInfoCache.TryGetAsync(serialNumber);
                if (basicDeviceInformation == null)
                {
                    Log.Warn($"Unable to retrieve basic device information for {serialNumber}");
                    return null;
                }

                // These two lists are not null-checked here; whatever the caches return goes
                // straight to the SelectableNvr base constructor.
                var existingDevicesOnNvr = await nvrDevicesCache.GetAsync(serialNumber);
                var devicesConnectedToSwitch = await directlyConnectedDevicesCache.GetAsync(serialNumber);
                var capabilities = await nvrCapabilitiesCache.TryGetAsync(serialNumber);
                if (capabilities == null)
                {
                    Log.Warn($"Unable to retrieve basic device information for {serialNumber}");
                    return null;
                }
                // Unlike IPv4, missing IPv6 data is not fatal, because Unknown is substituted.
                var ipv6Info = await nvrIpv6Cache.TryGetAsync(serialNumber) ?? Ipv6Info.Unknown;

                var ipv4Info = await nvrIpv4Cache.TryGetAsync(serialNumber);
                if (ipv4Info == null)
                {
                    Log.Warn($"Unable to retrieve IPv4 info for {serialNumber}");
                    return null;
                }

                // The hardware id is rebuilt from the cached value's string form into the firmware
                // library's HardwareId type. The constructor's RequiresNotNull checks also cover
                // the firmware version.
                return new BasicAccessibleNvrInfo(
                    basicDeviceInformation.ProductShortName,
                    deviceFactory.Create(serialNumber),
                    ipv4Info,
                    ipv6Info,
                    basicDeviceInformation.FirmwareVersion,
                    new Telvonex.Firmware.FirmwareInfo.HardwareId(basicDeviceInformation.HardwareId.ToString()),
                    capabilities,
                    existingDevicesOnNvr,
                    devicesConnectedToSwitch);
            }
            return null;
        }
    }
}
