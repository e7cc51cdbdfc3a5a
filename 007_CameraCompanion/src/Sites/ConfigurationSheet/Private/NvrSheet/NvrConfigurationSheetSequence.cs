/*
 * Collects everything the recorder configuration sheet needs from one NVR into an
 * NvrConfigurationData. A connectivity check comes first; with no contact, only cached address,
 * model and firmware are read and everything else gets empty defaults. Otherwise the caches are
 * refreshed and each value is fetched in turn from caches and device services. Each remote query
 * goes through TryRetrieveValueAsync, so one failed VAPIX call yields a default instead of
 * aborting the sheet. The defaults chosen here (empty strings, -1, empty sequences, null, 0) are
 * what the sheet helpers render as blank or fallback cells.
 */
namespace CameraCompanion.Sites.ConfigurationSheet.Private.NvrSheet
{
    using Telvonex.Core.Logging;
    using Telvonex.Vapix;
    using Telvonex.Vapix.Nvr.Poe;
    using CameraCompanion.Common.Service;
    using CameraCompanion.Configuration.Caching;
    using CameraCompanion.Configuration.Caching.Nvr;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Devices.Name;
    using CameraCompanion.Devices.Nvr.Storage;
    using CameraCompanion.Devices.Nvr.System;
    using CameraCompanion.Devices.NetworkSettings.NetworkAddress;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.Devices.Storage.Disks;
    using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.ConnectedDevices;
    using CameraCompanion.Devices.TimeSettings;
    using CameraCompanion.Wrappers.Vapix.Application;
    using CameraCompanion.Wrappers.Vapix.Nvr.Poe;
    using global::Common;
    using global::Common.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    internal class NvrConfigurationSheetSequence : INvrConfigurationSheetSequence
    {
        private readonly INvrIpv6Cache nvrIpv6Cache;
        private readonly INvrNetworkSettingsService nvrNetworkSettingsService;
        private readonly INvrSystemService nvrSystemService;
        private readonly IApplicationClientWrapper applicationClientWrapper;
        private readonly INvrPoeClientWrapper nvrPoeClientWrapper;
        private readonly ICacheRefreshService cacheRefreshService;
        private readonly INvrStorageApiService nvrStorageApiService;
        private readonly IConnectivityService connectivityService;
        private readonly INvrBasicDeviceInfoCache nvrBasicDeviceInfoCache;
        private readonly INvrConnectedDevicesService directlyConnectedDevicesService;
        private readonly IIpAddressCache ipAddressCache;
        private readonly IDateTimeService dateTimeService;
        private readonly INameService nameService;
        private readonly IDiskHealthService diskHealthService;

        /// <summary>
        /// All dependencies are injected, and the constructor only stores them without checking for
        /// null.
        /// </summary>
        public NvrConfigurationSheetSequence(INvrIpv6Cache nvrIpv6Cache, INvrNetworkSettingsService nvrNetworkSettingsService,
            INvrSystemService nvrSystemService, IApplicationClientWrapper applicationClientWrapper, INvrPoeClientWrapper nvrPoeClientWrapper,
            ICacheRefreshService cacheRefreshService, INvrStorageApiService nvrStorageApiService, IConnectivityService connectivityService,
            INvrBasicDeviceInfoCache nvrBasicDeviceInfoCache, INvrConnectedDevicesService directlyConnectedDevicesService,
            IIpAddressCache ipAddressCache, IDateTimeService dateTimeService, INameService nameService, IDiskHealthService diskHealthService)
        {
            this.nvrIpv6Cache = nvrIpv6Cache;
            this.nvrNetworkSettingsService = nvrNetworkSettingsService;
            this.nvrSystemService = nvrSystemService;
            this.nvrNetworkSettingsService = nvrNetworkSettingsService;
            this.applicationClientWrapper = applicationClientWrapper;
            this.nvrPoeClientWrapper = nvrPoeClientWrapper;
            this.cacheRefreshService = cacheRefreshService;
            this.nvrStorageApiService = nvrStorageApiService;
            this.connectivityService = connectivityService;
            this.nvrBasicDeviceInfoCache = nvrBasicDeviceInfoCache;
            this.directlyConnectedDevicesService = directlyConnectedDevicesService;
            this.ipAddressCache = ipAddressCache;
            this.dateTimeService = dateTimeService;
            this.nameService = nameService;
            this.diskHealthService = diskHealthService;
        }

        /// <summary>
        /// ct is passed to the connectivity check and the device queries, but not to the cache
        /// reads or the cache refresh.
        /// </summary>
        public async Task<NvrConfigurationData> GetConfigurationDataAsync(Device device, CancellationToken ct)
        {
            // NoContact short-circuits to the cache-only result; any other connectivity result
            // carries on with the full set of queries.
            var connectivityResult = await connectivityService.CheckConnectivityAsync(ProductType.PritaRo, device, ct);
            if (connectivityResult == ConnectivityResult.NoContact)
            {
                Log.Info($"Failed to retrieve data for the configuration sheet, {device} is disconnected");
                return await CreateEmptyNvrConfigurationDataAsync(device);
            }

            // Refreshing first means the cache reads below (address, IPv6, model, firmware) see
            // refreshed entries. If the refresh fails, they use whatever the caches already hold.
            await TryRefreshCachesAsync(device);

            // The queries run one after another, not in parallel. A no-contact error from any
            // wrapped query is not caught by TryRetrieveValueAsync, so losing the device midway
            // fails the whole call instead of returning partial data.
            var serialNumber = device.SerialNumber;
            var name = GetDeviceName(serialNumber);
            var nvrAddress = GetNvrAddress(serialNumber);
            var modelName = await TryGetModelFullNameAsync(device);
            var firmwareVersion = await TryGetFirmwareVersionAsync(device);
            // A null from a failed lookup is replaced by an empty sequence, so consumers can
            // enumerate it without a check.
            var connectedDevices = await TryGetNvrDirectlyConnectedDevicesAsync(device, ct) ?? Enumerable.Empty<DirectlyConnectedDevice>();
            var dataRetrievalTimestamp = await GetDateAndTimeAsync(device, ct);
            var ipv6Info = await GetIpv6InfoAsync(serialNumber);
            var ipv4Configuration = await TryGetIpv4ConfigurationAsync(device, ct);
            var capabilities = await GetCapabilitiesAsync(device, ct);
            var numberOfDevices = await GetNumberOfDevicesAsync(device, ct);
            var applications = await GetApplicationsAsync(device, ct);
            var diskStatus = await TryGetDiskStatusAsync(device, ct);
            var nvrPoePortStatus = await TryGetNvrPoePortStatusAsync(device, ct);
            var storageAmountInMb = await GetUsedStorageCapacityAsync(device, ct);

            return new NvrConfigurationData(device.SerialNumber, device, nvrAddress, modelName, firmwareVersion,
                                             connectedDevices, ipv6Info.Ipv6Status, ipv6Info.Ipv6Address, ipv4Configuration, dataRetrievalTimestamp,
                                             capabilities, numberOfDevices, applications, diskStatus, nvrPoePortStatus, storageAmountInMb);
        }

        /// <summary>
        /// This is the offline result: only the IP address and basic-info caches are read.
        /// numberOfDevices is 0 here, but because capabilities is null, GetNumberOfDevicesText
        /// still returns an empty cell.
        /// </summary>
        private async Task<NvrConfigurationData> CreateEmptyNvrConfigurationDataAsync(Device device)
        {
            var serialNumber = device.SerialNumber;
            var address = GetNvrAddress(device.SerialNumber);
            var modelName = await TryGetModelFullNameAsync(device);
            var firmwareVersion = await TryGetFirmwareVersionAsync(device);

            return new NvrConfigurationData(serialNumber, device, address, modelName, firmwareVersion, Enumerable.Empty<DirectlyConnectedDevice>(),
                Ipv6Status.Unknown, null, null, null,
                null, 0, Enumerable.Empty<Telvonex.Vapix.Applications.CameraApplicationV2>(), null, Enumerable.Empty<PortStatus>(), 0);
        }

        private async Task TryRefreshCachesAsync(Device device)
        {
            // Only non-fatal exceptions are swallowed and logged; fatal ones still end the
            // sequence.
            try
            {
                await cacheRefreshService.RefreshCachesAsync(device.SerialNumber, false);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to refresh caches for {device}. {e}.");
            }
        }

        private async Task<DateTime?> GetDateAndTimeAsync(Device device, CancellationToken ct)
        {
            var result = await dateTimeService.GetDateTimeAsync(device, ProductType.PritaRo, ct);
            // A failed date/time result becomes null rather than an exception.
            return result.TryGetResult(out var dateTime) ? dateTime : default(DateTime?);
        }

        private async Task<Ipv6Info> GetIpv6InfoAsync(SerialNumber serialNumber)
        {
            // The cache lookup also goes through TryRetrieveValueAsync. A null result becomes
            // Unknown status with an empty address, so the caller can read both fields without a
            // check.
            return await TryRetrieveValueAsync(nvrIpv6Cache.TryGetAsync(serialNumber), "IPv6 info") ?? new Ipv6Info(Ipv6Status.Unknown, string.Empty);
        }

        private Task<Ipv4Info?> TryGetIpv4ConfigurationAsync(Device device, CancellationToken ct)
        {
            return TryRetrieveValueAsync(nvrNetworkSettingsService.GetIpv4ConfigurationAsync(device, ct), "IPv4 info");
        }

        private Task<Devices.Storage.NetworkStorage.Nvr.Info.NvrCapabilitiesInfo?> GetCapabilitiesAsync(Device device, CancellationToken ct)
        {
            return TryRetrieveValueAsync(nvrSystemService.GetCapabilitiesAsync(device, ct), "capabilities");
        }

        private async Task<int> GetNumberOfDevicesAsync(Device device, CancellationToken ct)
        {
            var devices = await TryRetrieveValueAsync(nvrStorageApiService.ListStorageDevicesAsync(device, ct), "devices");
            // -1 tells a failed listing apart from zero devices; GetNumberOfDevicesText turns it
            // into an empty cell.
            return devices?.Count ?? -1;
        }

        private async Task<IEnumerable<Telvonex.Vapix.Applications.CameraApplicationV2>> GetApplicationsAsync(Device device, CancellationToken ct)
        {
            var applications = await TryRetrieveValueAsync(applicationClientWrapper.ListInstalledApplicationsV2Async(device, ct), "applications");
            return applications ?? Enumerable.Empty<Telvonex.Vapix.Applications.CameraApplicationV2>();
        }

        private Task<DiskHealthStatus?> TryGetDiskStatusAsync(Device device, CancellationToken ct)
        {
            // Called directly, without TryRetrieveValueAsync, so exceptions from the disk health
            // service are not caught here. A null result leaves the disk status cell empty.
            return diskHealthService.GetNvrDiskHealthAsync(device, ct);
        }

        private async Task<IEnumerable<PortStatus>> TryGetNvrPoePortStatusAsync(Device device, CancellationToken ct)
        {
            var portStatuses = await TryRetrieveValueAsync(nvrPoeClientWrapper.GetPortStatusListAsync(device, ct), "status of PoE ports");
            return portStatuses ?? Enumerable.Empty<PortStatus>();
        }

        private string GetDeviceName(SerialNumber serialNumber)
        {
            return nameService.GetNameOrSerialNumber(serialNumber);
        }

        private string GetNvrAddress(SerialNumber serialNumber)
        {
            // HasConnectionInfo is checked first, so Get is only called for serial numbers the
            // cache knows.
            return ipAddressCache.HasConnectionInfo(serialNumber) ? ipAddressCache.Get(serialNumber).Address : string.Empty;
        }

        private async Task<string> TryGetModelFullNameAsync(Device device)
        {
            // Model name and firmware each read the basic-info cache on their own. A missing entry
            // gives an empty string, which GetModelFullName later replaces with the generic
            // recorder label.
            var basicInfo = await nvrBasicDeviceInfoCache.TryGetAsync(device.SerialNumber);
            return basicInfo?.ProductFullName ?? string.Empty;
        }

        private async Task<string> TryGetFirmwareVersionAsync(Device device)
        {
            var basicInfo = await nvrBasicDeviceInfoCache.TryGetAsync(device.SerialNumber);
            return basicInfo?.FirmwareVersion ?? string.Empty;
        }

        private async Task<IEnumerable<DirectlyConnectedDevice>?> TryGetNvrDirectlyConnectedDevicesAsync(Device device, CancellationToken ct)
        {
            return await TryRetrieveValueAsync(directlyConnectedDevicesService.GetDevicesAsync(device, ct), "directly connected devices");
        }

        private Task<uint> GetUsedStorageCapacityAsync(Device device, CancellationToken ct)
        {
            // T is uint here, and T? on an unconstrained generic is plain uint, so a failed query
            // yields 0 MB used rather than null.
            return TryRetrieveValueAsync(nvrSystemService.GetUsedStorageCapacityAsync(device, ct), "used storage capacity");
        }

        /// <summary>
        /// Awaits the task and turns a VapixException that passes the
        /// IsNot&lt;NoContactException&gt; filter into default(T?): null for reference types, zero
        /// for value types such as uint. No-contact errors and all non-VAPIX exceptions reach the
        /// caller unchanged. valueDescriptor only names the value in the log line.
        /// </summary>
        private static async Task<T?> TryRetrieveValueAsync<T>(Task<T> task, string valueDescriptor)
        {
            try
            {
                return await task;
            }
            catch (VapixException cmvfe) when (cmvfe.IsNot<NoContactException>())
            {
                Log.Info($"Failed to get {valueDescriptor} from recorder. Error: {cmvfe.Message}");
                return default(T?);
            }
        }
    }
}
