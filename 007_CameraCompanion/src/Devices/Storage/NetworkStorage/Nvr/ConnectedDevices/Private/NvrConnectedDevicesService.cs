/*
 * Lists the devices plugged into a recorder's switch ports and pairs each with its port number.
 * GetDevicesAsync picks one of two sources on each call: the network-settings API when the
 * recorder reports version 1.9 or later, and the discovery API otherwise. Both paths build an
 * immutable array, log the serial numbers they found and return it, and no state is kept between
 * calls.
 */
using Telvonex.Vapix.Nvr.Discovery;
using CameraCompanion.Cameras;
using CameraCompanion.Wrappers.Vapix.NetworkSettings;
using Common;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices.Api;
using Telvonex.Core.Logging;
using Telvonex.Vapix.NetworkSettings.Responses;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.ConnectedDevices.Private
{
    internal class NvrConnectedDevicesService : INvrConnectedDevicesService
    {
        /// <summary>
        /// Discovery entries whose interface type starts with this prefix are switch ports, and the
        /// text after it is the port number, so SWITCH_3 yields port 3.
        /// </summary>
        private const string PortNbrPrefix = "SWITCH_";
        private readonly INetworkSettingsClientWrapper networkSettingsClientWrapper;
        private readonly IDiscoveryClient discoveryClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;
        private readonly IDeviceFactory deviceFactory;
        private readonly IApiService apiService;
        /// <summary>
        /// Lowest network-settings API version that GetDevicesAsync accepts before it falls back to
        /// the discovery API.
        /// </summary>
        private static readonly Version MinNetworkSettingsVersion = new Version(1,9);

        public NvrConnectedDevicesService(INetworkSettingsClientWrapper networkSettingsClientWrapper, IDiscoveryClient discoveryClient,
                                          IToVapixDeviceConverter toVapixDeviceConverter, IDeviceFactory deviceFactory, IApiService apiService)
        {
            this.networkSettingsClientWrapper = networkSettingsClientWrapper;
            this.discoveryClient = discoveryClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
            this.deviceFactory = deviceFactory;
            this.apiService = apiService;
        }

        public async Task<IImmutableList<DirectlyConnectedDevice>> GetDevicesAsync(Device device, CancellationToken ct)
        {
            // Version 1.9 or above chooses the network-settings path, and any false result falls
            // through to discovery.
            if (await apiService.IsApiAvailableAsync(device, "network-settings", ct, MinNetworkSettingsVersion).ConfigureAwait(false))
            {
                Log.Debug($"Using Network Settings API for {device} to discover devices.");
                return await GetDevicesUsingNetworkSettingsApiAsync(device, ct).ConfigureAwait(false);
            }

            Log.Debug($"Using Discovery API for {device} to discover devices.");
            return await GetDevicesUsingDiscoveryApiAsync(device, ct).ConfigureAwait(false);
        }
        
        private async Task<IImmutableList<DirectlyConnectedDevice>> GetDevicesUsingDiscoveryApiAsync(Device device, CancellationToken ct)
        {
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            var discoveredDevices = await discoveryClient.GetDiscoveredDevicesAsync(vapixDevice, ct).ConfigureAwait(false);
            var connectedDevicesBuilder = ImmutableArray.CreateBuilder<DirectlyConnectedDevice>();
            // The prefix test ignores case, and entries with any other interface type are dropped.
            foreach (var discoveredDevice in discoveredDevices.Where(d => d.InterfaceType.StartsWith(PortNbrPrefix, StringComparison.InvariantCultureIgnoreCase)))
            {
                // An entry whose remainder is not a plain unsigned integer, such as a negative or
                // non-numeric suffix, is skipped silently rather than failing the whole list.
                if (uint.TryParse(discoveredDevice.InterfaceType.Replace(PortNbrPrefix, string.Empty), out uint portNumber))
                {
                    // The MAC address is cast straight to a serial number, unlike the
                    // network-settings path, which strips colons first and builds the device
                    // through deviceFactory.
                    connectedDevicesBuilder.Add(new DirectlyConnectedDevice(new Device((SerialNumber)discoveredDevice.MacAddress), portNumber));
                }
            }
            
            var connectedDevices = connectedDevicesBuilder.ToImmutable();
            
            Log.Info($"Connected devices on {device}: " +
                     $"{string.Join(", ", connectedDevices.Select(d => d.Device.SerialNumber))}");

            return connectedDevices;
        }
        
        private async Task<IImmutableList<DirectlyConnectedDevice>> GetDevicesUsingNetworkSettingsApiAsync(Device device, CancellationToken ct)
        {
            var result = await networkSettingsClientWrapper.GetNetworkInfoAsync(device, ct).ConfigureAwait(false);
            // Only switch-port entries count, and other device kinds in the network info are
            // ignored.
            var switchPorts = result.Devices.OfType<SwitchPortDeviceDto>().Select(s => s.SwitchPort);
           
            var connectedDevicesBuilder = ImmutableArray.CreateBuilder<DirectlyConnectedDevice>();
            foreach (var switchPort in switchPorts)
            {
                // Each remote address on a port gives its own entry, so a port with two neighbours
                // yields two devices sharing one port number, and a port with none yields nothing.
                foreach (var remoteAddress in switchPort.RemoteAddresses)
                {
                    // Colons are removed and whitespace is trimmed, so an address such as AA:BB:CC
                    // becomes the serial text AABBCC.
                    var serialNumber = new SerialNumber(remoteAddress.Replace(":",string.Empty).Trim());
                    var remote = deviceFactory.Create(serialNumber);
                    connectedDevicesBuilder.Add(new DirectlyConnectedDevice(remote, (uint)switchPort.PortNumber));
                }
            }

            var connectedDevices = connectedDevicesBuilder.ToImmutable();
            Log.Info($"Connected devices on {device}: " +
                     $"{string.Join(", ", connectedDevices.Select(d => d.Device.SerialNumber))}");
            return connectedDevices;
        }
    }
}
