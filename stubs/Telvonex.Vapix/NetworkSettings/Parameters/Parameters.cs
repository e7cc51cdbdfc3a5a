// Stand-in for the maker's Vapix API (Telvonex.Vapix.NetworkSettings.Parameters): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.NetworkSettings.Parameters
{
    public class SetResolverConfigurationParameters
    {
        public SetResolverConfigurationParameters(bool? useDhcpResolverInfo, IList<string> staticNameServers, IList<string> staticSearchDomains, string staticDomainName)
        {
            this.UseDhcpResolverInfo = useDhcpResolverInfo;
            this.StaticNameServers = staticNameServers;
            this.StaticSearchDomains = staticSearchDomains;
            this.StaticDomainName = staticDomainName;
        }

        public bool? UseDhcpResolverInfo { get; }

        public IList<string> StaticNameServers { get; }

        public IList<string> StaticSearchDomains { get; }

        public string StaticDomainName { get; }
    }

    public class SetIPv6AddressConfigurationParameters
    {
        public SetIPv6AddressConfigurationParameters(string deviceName, bool enabled)
        {
            this.DeviceName = deviceName;
            this.Enabled = enabled;
        }

        public string DeviceName { get; }

        public bool Enabled { get; }
    }
}
