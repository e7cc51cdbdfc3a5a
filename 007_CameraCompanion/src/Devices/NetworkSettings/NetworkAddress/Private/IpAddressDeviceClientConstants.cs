using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using static Telvonex.Vapix.Parameters.Network;

namespace CameraCompanion.Devices.NetworkSettings.NetworkAddress.Private
{
    /// <summary>
    /// Parameter names and values for the older IPv4/IPv6 parameter interface.
    /// </summary>
    internal static class IpAddressDeviceClientConstants
    {
        // Long sets from remote systems can take a lot of time, when this is the case it's symptomatic of a generic malfunction.
        // Keep the TimeSpan as low as possible and as large as necessary.
        public static readonly TimeSpan IpAddressRequestTimeout = TimeSpan.FromSeconds(20);

        public const string Yes = "yes";
        public const string No = "no";
        public const string Off = "off";
        public static readonly List<string> IsIpv6SupportedParameters = new List<string>
        {
            Telvonex.Vapix.Parameters.Properties.NetworkShare.IPV6
        };

        public static readonly List<string> Ipv6StatusParameters = new List<string>
        {
            Telvonex.Vapix.Parameters.Properties.NetworkShare.IPV6,
            IPv6.Enabled
        };

        /// <summary>
        /// Turning IPv6 on also sets DHCPv6 to off and router advertisement acceptance to no, so
        /// enabling through this path also changes those two settings.
        /// </summary>
        public static readonly NameValueCollection EnableIpv6Parameters = new NameValueCollection
        {
            {IPv6.Enabled, Yes},
            {IPv6.DHCPv6, Off},
            {IPv6.AcceptRA, No}
        };

        /// <summary>
        /// Reads eth_All values, so the addresses and masks of all Ethernet interfaces come back in
        /// one request.
        /// </summary>
        public static readonly List<string> GetIpv4SubnetMaskParameters = new List<string>{
                {eth_All.IPAddress},
                {eth_All.SubnetMask}
            };

        public static readonly List<string> GetIpv6AddressParameters = new List<string>{
                {eth_All.IPAddress},
                {eth_All.IPv6.IPAddresses}
            };
    }
}
