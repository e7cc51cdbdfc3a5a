// Stand-in for the maker's Vapix network settings API (Telvonex.Vapix.NetworkSettings.Types): the network devices a recorder reports and their addresses.
using System.Collections.Generic;

namespace Telvonex.Vapix.NetworkSettings.Types
{
    public enum IpAddressOriginType
    {
        Static,
        Dhcp,
        AutoConfiguration,
        LinkLayer
    }

    public enum IpAddressConfigurationModeType
    {
        Static,
        Dhcp
    }

    public class IpAddressDto
    {
        public IpAddressDto(string address, int prefixLength, IpAddressOriginType origin)
        {
            this.Address = address;
            this.PrefixLength = prefixLength;
            this.Origin = origin;
        }

        public string Address { get; }

        public int PrefixLength { get; }

        public IpAddressOriginType Origin { get; }
    }

    public class Ipv4Dto
    {
        public Ipv4Dto(IpAddressConfigurationModeType configurationMode, IList<IpAddressDto> addresses)
        {
            this.ConfigurationMode = configurationMode;
            this.Addresses = addresses ?? new List<IpAddressDto>();
        }

        public IpAddressConfigurationModeType ConfigurationMode { get; }

        public IList<IpAddressDto> Addresses { get; }
    }

    public class Ipv6Dto
    {
        public Ipv6Dto(bool enabled, IList<IpAddressDto> addresses)
        {
            this.Enabled = enabled;
            this.Addresses = addresses ?? new List<IpAddressDto>();
        }

        public bool Enabled { get; }

        public IList<IpAddressDto> Addresses { get; }
    }

    public class NetworkDeviceDto
    {
        public NetworkDeviceDto(string name, Ipv4Dto ipv4, Ipv6Dto ipv6)
        {
            this.Name = name;
            this.Ipv4 = ipv4;
            this.Ipv6 = ipv6;
        }

        public string Name { get; }

        public Ipv4Dto Ipv4 { get; }

        public Ipv6Dto Ipv6 { get; }
    }

    /// <summary>A bridge, such as br0, over the recorder's network interfaces.</summary>
    public class BridgeDeviceDto : NetworkDeviceDto
    {
        public BridgeDeviceDto(string name, Ipv4Dto ipv4, Ipv6Dto ipv6)
            : base(name, ipv4, ipv6)
        {
        }
    }
}
