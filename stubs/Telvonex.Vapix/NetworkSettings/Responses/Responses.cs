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

    /// <summary>A switch port of the recorder and the addresses of what is plugged into it.</summary>
    public class SwitchPort
    {
        public SwitchPort(int portNumber, IList<string> remoteAddresses)
        {
            this.PortNumber = portNumber;
            this.RemoteAddresses = remoteAddresses ?? new List<string>();
        }

        public int PortNumber { get; }

        public IList<string> RemoteAddresses { get; }
    }

    /// <summary>A network device entry that is one of the recorder's switch ports.</summary>
    public class SwitchPortDeviceDto : Types.NetworkDeviceDto
    {
        public SwitchPortDeviceDto(string name, Types.Ipv4Dto ipv4, Types.Ipv6Dto ipv6, SwitchPort switchPort)
            : base(name, ipv4, ipv6)
        {
            this.SwitchPort = switchPort;
        }

        public SwitchPort SwitchPort { get; }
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
