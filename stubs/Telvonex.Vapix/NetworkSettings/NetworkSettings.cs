// Stand-in for the maker's Vapix API (Telvonex.Vapix.NetworkSettings): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.NetworkSettings
{
    public interface INetworkSettingsClient
    {
        Task<Responses.NetworkInfoDto> GetNetworkInfoAsync(VapixDevice device, CancellationToken ct);

        Task SetResolverConfigurationAsync(VapixDevice device, Parameters.SetResolverConfigurationParameters parameters, CancellationToken ct);

        Task SetIPv6AddressConfigurationAsync(VapixDevice device, Parameters.SetIPv6AddressConfigurationParameters parameters, CancellationToken ct);
    }

    internal class NetworkSettingsClient : INetworkSettingsClient
    {
        /// <summary>The recorder's network devices, kept under Items&lt;NetworkDeviceDto&gt;("NetworkDevices"), and its resolver.</summary>
        public Task<Responses.NetworkInfoDto> GetNetworkInfoAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            var devices = state.Items<Types.NetworkDeviceDto>("NetworkDevices");
            lock (state)
            {
                var resolver = state.Load("NetworkResolver", new Responses.NetworkResolver(null, null));
                state.Parameters.TryGetValue("Network.HostName", out var hostname);
                return Task.FromResult(new Responses.NetworkInfoDto(devices.ToList(), new Responses.NetworkSystem(hostname, resolver)));
            }
        }

        public Task SetResolverConfigurationAsync(VapixDevice device, Parameters.SetResolverConfigurationParameters parameters, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            lock (state)
            {
                var servers = parameters.StaticNameServers?.ToList() ?? state.Load("NetworkResolver", new Responses.NetworkResolver(null, null)).StaticNameServers.ToList();
                state.Save("NetworkResolver", new Responses.NetworkResolver(servers, servers));
            }

            return Task.CompletedTask;
        }

        public Task SetIPv6AddressConfigurationAsync(VapixDevice device, Parameters.SetIPv6AddressConfigurationParameters parameters, CancellationToken ct)
        {
            var devices = DeviceHost.Authorized(device).Items<Types.NetworkDeviceDto>("NetworkDevices");
            lock (devices)
            {
                var index = devices.FindIndex(d => d.Name == parameters.DeviceName);
                if (index < 0)
                {
                    throw new VapixException($"No network device {parameters.DeviceName} on {device}.");
                }

                var old = devices[index];
                var ipv6 = new Types.Ipv6Dto(parameters.Enabled, old.Ipv6?.Addresses);
                devices[index] = old is Types.BridgeDeviceDto ? new Types.BridgeDeviceDto(old.Name, old.Ipv4, ipv6) : new Types.NetworkDeviceDto(old.Name, old.Ipv4, ipv6);
            }

            return Task.CompletedTask;
        }
    }
}
