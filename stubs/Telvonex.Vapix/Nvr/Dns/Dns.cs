// Stand-in for the maker's Vapix API (Telvonex.Vapix.Nvr.Dns): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Nvr.Dns
{
    public class DnsConfiguration
    {
        public DnsConfiguration(string firstServerAddress, string secondServerAddress)
        {
            this.FirstServerAddress = firstServerAddress;
            this.SecondServerAddress = secondServerAddress;
        }

        public string FirstServerAddress { get; }

        public string SecondServerAddress { get; }
    }

    public class SetDnsConfiguration
    {
        public SetDnsConfiguration(bool? useDhcp, string firstServerAddress, string secondServerAddress)
        {
            this.UseDhcp = useDhcp;
            this.FirstServerAddress = firstServerAddress;
            this.SecondServerAddress = secondServerAddress;
        }

        public bool? UseDhcp { get; }

        public string FirstServerAddress { get; }

        public string SecondServerAddress { get; }
    }

    public interface IDnsClient
    {
        Task<DnsConfiguration> GetDnsConfigurationAsync(VapixDevice device, CancellationToken ct);

        Task SetDnsConfigurationAsync(VapixDevice device, SetDnsConfiguration configuration, CancellationToken ct);
    }

    internal class DnsClient : IDnsClient
    {
        public Task<DnsConfiguration> GetDnsConfigurationAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load("DnsConfiguration", new DnsConfiguration(null, null)));
        }

        public Task SetDnsConfigurationAsync(VapixDevice device, SetDnsConfiguration configuration, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Save("DnsConfiguration", new DnsConfiguration(configuration.FirstServerAddress, configuration.SecondServerAddress));
            return Task.CompletedTask;
        }
    }
}
