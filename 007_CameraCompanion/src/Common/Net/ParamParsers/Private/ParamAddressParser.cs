/*
 * Reads per-interface network values from a camera parameter response. Both public methods first
 * find the ethernet interface whose parameter value equals the given IPv4 address. They then read
 * that interface's IPv6 address or subnet mask. Interface 0 is used when no value matches.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.Parameters;

namespace CameraCompanion.Common.Net.ParamParsers.Private
{
    internal class ParamAddressParser : IParamAddressParser
    {
        public string ParseIpv6Address(string ipv4Address, NameValueCollection response)
        {
            Parameter.RequiresNotNullOrWhiteSpace(ipv4Address, nameof(ipv4Address));
            Parameter.RequiresNotNull(response, nameof(response));
            
            var index = GetEthernetInterfaceIndex(response, ipv4Address);
            var interfaceAddresses = response[Network.eth(index).IPv6.IPAddresses];
            // Keeps the text before the first '/', so "fe80::1/64" becomes "fe80::1". A missing
            // parameter gives an empty string.
            var address = interfaceAddresses?.Split('/').FirstOrDefault() ?? string.Empty;
            return address;
        }

        public string ParseSubnetMask(string ipv4Address, NameValueCollection response)
        {
            Parameter.RequiresNotNullOrWhiteSpace(ipv4Address, nameof(ipv4Address));
            Parameter.RequiresNotNull(response, nameof(response));
            
            var index = GetEthernetInterfaceIndex(response, ipv4Address);
            // NameValueCollection returns null for an absent key, so this method can return null.
            var subnetMaskAddress = response[Network.eth(index).SubnetMask];
            return subnetMaskAddress;
        }

        private static int GetEthernetInterfaceIndex(NameValueCollection networkParams, string address)
        {
            // Values must match exactly and case-sensitively, and the first matching key in
            // collection order wins.
            var param = networkParams.AllKeys.Select(k => new { Key = k, Value = networkParams[k] })
                .FirstOrDefault(p => p.Value.Equals(address, StringComparison.Ordinal));;
            if (param == null)
            {
                return 0;
            }
          
            // Uses the prefix of the interface-0 address key, up to its first '0'. It then reads
            // one character, the one at position 3 of the second dot-separated segment. For a key
            // like Network.eth1.IPAddress that segment is "eth1", and '1' - '0' gives 1.
            var pattern = Network.eth(0).IPAddress.Split('0').First();
            return param.Key.StartsWith(pattern, StringComparison.CurrentCultureIgnoreCase) 
                ? param.Key.Split('.')[1][3] - '0' 
                : 0;
        }
    }
}
