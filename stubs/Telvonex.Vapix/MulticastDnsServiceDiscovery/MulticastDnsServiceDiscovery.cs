// Stand-in for the maker's Vapix API (Telvonex.Vapix.MulticastDnsServiceDiscovery): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.MulticastDnsServiceDiscovery
{
    public class MdnssdConfiguration
    {
        public bool Enabled { get; set; }

        public string FriendlyName { get; set; }
    }

    public interface IMulticastDnsServiceDiscoveryClient
    {
        Task<MdnssdConfiguration> GetMdnssdInfoAsync(VapixDevice device, CancellationToken ct);

        Task SetMdnssdConfigurationAsync(VapixDevice device, MdnssdConfiguration configuration, CancellationToken ct);
    }

    internal class MulticastDnsServiceDiscoveryClient : IMulticastDnsServiceDiscoveryClient
    {
        public Task<MdnssdConfiguration> GetMdnssdInfoAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load("MdnssdConfiguration", new MdnssdConfiguration()));
        }

        public Task SetMdnssdConfigurationAsync(VapixDevice device, MdnssdConfiguration configuration, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Save("MdnssdConfiguration", configuration);
            return Task.CompletedTask;
        }
    }
}
