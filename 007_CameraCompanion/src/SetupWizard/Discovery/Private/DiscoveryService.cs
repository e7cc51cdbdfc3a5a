/*
 * Runs SSDP and Bonjour searches side by side and reports devices through a callback. Each
 * sighting is dropped if its serial number is filtered. Otherwise its address is written to the IP
 * address cache, and only then is it checked for device type and address range. The survivors are
 * deduplicated by identifier in a dictionary that both protocols share, so each device is reported
 * once per search. TryFindDeviceAsync builds on GetDevicesAsync and cancels the whole search as
 * soon as the wanted serial number appears. Cancellation is the normal way a search ends and
 * completes it quietly.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CameraCompanion.Common.Constants;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.SetupWizard.Discovery.Private.Bonjour;
using CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery;
using CameraCompanion.SetupWizard.Discovery.SerialFilter;

namespace CameraCompanion.SetupWizard.Discovery.Private
{
    internal class DiscoveryService : IDiscoveryService
    {
        private readonly ISsdpService ssdpService;
        private readonly IBonjourService bonjourService;
        private readonly IAddressRangeFilter addressRangeFilter;
        private readonly ISerialNumberFilter serialNumberFilter;
        private readonly IIpAddressCache ipAddressCache;

        public DiscoveryService(IAddressRangeFilter addressRangeFilter, ISsdpService ssdpService, IBonjourService bonjourService, ISerialNumberFilter serialNumberFilter, IIpAddressCache ipAddressCache)
        {
            this.addressRangeFilter = addressRangeFilter;
            this.ssdpService = ssdpService;
            this.bonjourService = bonjourService;
            this.serialNumberFilter = serialNumberFilter;
            this.ipAddressCache = ipAddressCache;
        }

        /// <summary>
        /// Returns the matching device, or null when the timeout (120 s if none is given) or the
        /// caller's token ends the search first.
        /// </summary>
        public async Task<DiscoveredDevice?> TryFindDeviceAsync(global::Common.SerialNumber serialNumber, CancellationToken ct, TimeSpan? timeout = default)
        {
            DiscoveredDevice? foundDevice = null;
            var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
            cts.CancelAfter(timeout ?? TimeSpan.FromSeconds(120));
            await GetDevicesAsync(discoveredDevice =>
                {
                    // The serial number comparison ignores case.
                    if (discoveredDevice.Identifier.EqualsIgnoreCase(serialNumber))
                    {
                        Log.Info($"New connection found for device {discoveredDevice}.");
                        foundDevice = discoveredDevice;
                        // Cancelling the linked source stops both protocol searches.
                        // GetDevicesAsync then completes normally because SearchAsync catches the
                        // cancellation.
                        cts.Cancel();
                    }
                },
                cts.Token);

            return foundDevice;
        }

        /// <summary>
        /// Get information about the devices in the network.
        /// </summary>
        /// <param name="deviceFoundAction">Callback that the information about the found devices is reported with.</param>
        /// <param name="ct">Token for cancellation of the discovery process</param>
        /// <returns>Task that can be awaited for the discovery to finish.</returns>
        public Task GetDevicesAsync(Action<DiscoveredDevice> deviceFoundAction, CancellationToken ct)
        {
            // Searches generic devices and PritaRo over both protocols. Each hit is passed to
            // ReportFilteredDeviceAsync, whose task is handed to FailOnFaulted rather than
            // awaited.
            return SearchAsync(ImmutableArray.Create(DeviceType.GenericTelvonexDevice, DeviceType.PritaRo), device => { ReportFilteredDeviceAsync(device, deviceFoundAction, ct).FailOnFaulted(); }, DiscoveryTypes.Bonjour | DiscoveryTypes.Ssdp, ct);
        }

        public Task GetNvrDevicesAsync(Action<DiscoveredDevice> progress, DiscoveryTypes discoveryTypes, CancellationToken ct)
        {
            // Unlike GetDevicesAsync, progress is passed straight through and the caller chooses
            // the protocols.
            return SearchAsync(ImmutableArray.Create(DeviceType.PritaRo), progress, discoveryTypes, ct);
        }

        /// <summary>
        /// Virtual, so a derived class can replace this last reporting step. Here it repeats the
        /// address-range check and reports synchronously.
        /// </summary>
        protected virtual Task ReportFilteredDeviceAsync(DiscoveredDevice discoveredDevice, Action<DiscoveredDevice> deviceFoundAction, CancellationToken ct)
        {
            if (addressRangeFilter.IsAllowed(discoveredDevice.Ipv4Address))
            {
                deviceFoundAction(discoveredDevice);
            }

            return Task.CompletedTask;
        }

        private Task SearchAsync(IImmutableList<DeviceType> deviceTypesToSearchFor, Action<DiscoveredDevice> progress, DiscoveryTypes discoveryTypes, CancellationToken ct)
        {
            return Log.Context(async () =>
            {
                Log.Info($"Starting {discoveryTypes} discovery for type(s) " + string.Join(", ", deviceTypesToSearchFor));
                // Created fresh for each search and shared by both protocol callbacks. TryAdd is
                // atomic, so only the first sighting of an identifier from either protocol is
                // reported.
                var discoveredDevices = new ConcurrentDictionary<string, DiscoveredDevice>();
                var tasks = new List<Task>();
                // If the flags name neither protocol, the task list stays empty and WhenAll
                // completes at once.
                if (discoveryTypes.HasFlag(DiscoveryTypes.Ssdp))
                {
                    tasks.Add(StartSsdpDiscoveryAsync(deviceTypesToSearchFor, progress, ct, discoveredDevices));
                }

                if (discoveryTypes.HasFlag(DiscoveryTypes.Bonjour))
                {
                    tasks.Add(StartBonjourDiscoveryAsync(deviceTypesToSearchFor, progress, ct, discoveredDevices));
                }

                try
                {
                    await Task.WhenAll(tasks);
                }
                catch (OperationCanceledException _)
                {
                    Log.Info("Search stopped");
                }
            });
        }

        private Task StartBonjourDiscoveryAsync(IImmutableList<DeviceType> deviceTypesToSearchFor, Action<DiscoveredDevice> progress, CancellationToken ct, ConcurrentDictionary<string, DiscoveredDevice> discoveredDevices)
        {
            return bonjourService.SearchAsync(
                device =>
                {
                    // Filtered serial numbers return before the cache update, so they never touch
                    // the cache.
                    if (serialNumberFilter.IsFiltered(device.Identifier)) return;

                    // Update Address and protocol to fit the new info
                    AddOrUpdateConnectionInfoCache(device);

                    // The cache was updated above, before this check. Devices of other types, or
                    // outside the address range, still refresh their cached address, which
                    // NvrDiscoveryService relies on.
                    if (!deviceTypesToSearchFor.Contains(device.DeviceType) || !addressRangeFilter.IsAllowed(device.Ipv4Address))
                    {
                        Log.Trace($"Ignored Bonjour device {device.Ipv4Address} of type {device.DeviceType}");
                        return;
                    }

                    // A later sighting of the same identifier in this search fails TryAdd and is
                    // not reported again.
                    if (discoveredDevices.TryAdd((string)device.Identifier, device))
                    {
                        Log.Trace($"Found new device with Bonjour: {device}");
                        progress(device);
                    }
                }, deviceTypesToSearchFor, ct);
        }

        private Task StartSsdpDiscoveryAsync(IImmutableList<DeviceType> deviceTypesToSearchFor, Action<DiscoveredDevice> progress, CancellationToken ct, ConcurrentDictionary<string, DiscoveredDevice> discoveredDevices)
        {
            return ssdpService.SearchAsync(
                device =>
                {
                    // Same sequence as the Bonjour callback, logged at Debug instead of Trace for
                    // new devices.
                    if (serialNumberFilter.IsFiltered(device.Identifier)) return;

                    // Update Address and protocol to fit the new info
                    AddOrUpdateConnectionInfoCache(device);

                    if (!deviceTypesToSearchFor.Contains(device.DeviceType) || !addressRangeFilter.IsAllowed(device.Ipv4Address))
                    {
                        Log.Trace($"Ignored SSDP device {device.Ipv4Address} of type {device.DeviceType}");
                        return;
                    }

                    if (discoveredDevices.TryAdd((string)device.Identifier, device))
                    {
                        Log.Debug($"Found new device with SSDP: {device}");
                        progress(device);
                    }
                }, deviceTypesToSearchFor, ct);
        }

        /// <summary>
        /// For a known identifier, only the newly seen address is given to With, with the other two
        /// arguments left at default. A new identifier gets an entry with the device's port and the
        /// Http scheme.
        /// </summary>
        private void AddOrUpdateConnectionInfoCache(DiscoveredDevice device)
        {
            if (ipAddressCache.HasConnectionInfo(device.Identifier))
            {
                var cache = ipAddressCache.Get(device.Identifier);
                var deviceAddressInfo = cache.With(default, default, device.Ipv4Address);
                ipAddressCache.AddOrUpdate(deviceAddressInfo);
            }
            else
            {
                ipAddressCache.AddOrUpdate(new DeviceAddressInfo(device.Identifier, device.Port, ProtocolScheme.Http, device.Ipv4Address));
            }
        }
    }
}
