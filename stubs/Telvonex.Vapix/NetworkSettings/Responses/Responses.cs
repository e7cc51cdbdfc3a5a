// Stand-in for the maker's Vapix API (Telvonex.Vapix.NetworkSettings.Responses): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.NetworkSettings.Responses
{
    public class NetworkInfoDto
    {
        public NetworkInfoDto(IList<Types.NetworkDeviceDto> devices, NetworkSystem system)
        {
            this.Devices = devices ?? new List<Types.NetworkDeviceDto>();
            this.System = system;
        }

        public IList<Types.NetworkDeviceDto> Devices { get; }

        public NetworkSystem System { get; }
    }

    public class NetworkSystem
    {
        public NetworkSystem(string hostname, NetworkResolver resolver)
        {
            this.Hostname = hostname;
            this.Resolver = resolver;
        }

        public string Hostname { get; }

        public NetworkResolver Resolver { get; }
    }

    public class NetworkResolver
    {
        public NetworkResolver(IList<string> nameServers, IList<string> staticNameServers)
        {
            this.NameServers = nameServers ?? new List<string>();
            this.StaticNameServers = staticNameServers ?? new List<string>();
        }

        /// <summary>The name servers in use.</summary>
        public IList<string> NameServers { get; }

        /// <summary>The name servers set by hand.</summary>
        public IList<string> StaticNameServers { get; }
    }
}
