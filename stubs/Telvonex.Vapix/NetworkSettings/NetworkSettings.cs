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
        public Task<Responses.NetworkInfoDto> GetNetworkInfoAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<Responses.NetworkInfoDto>("Responses.NetworkInfoDto"));
        }

        public Task SetResolverConfigurationAsync(VapixDevice device, Parameters.SetResolverConfigurationParameters parameters, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Save("Parameters.SetResolverConfigurationParameters", parameters);
            return Task.CompletedTask;
        }

        public Task SetIPv6AddressConfigurationAsync(VapixDevice device, Parameters.SetIPv6AddressConfigurationParameters parameters, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Save("Parameters.SetIPv6AddressConfigurationParameters", parameters);
            return Task.CompletedTask;
        }
    }
}
