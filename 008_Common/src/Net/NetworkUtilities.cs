/*
 * Decides whether two IPv4 address strings share a network by masking each of their four bytes
 * with the subnet mask and comparing the results.
 */
using System.Net;
using System.Net.Sockets;

namespace Common.Net
{
    public static class NetworkUtilities
    {
        public static bool IsIpv4AddressesInSameSubnet(string address1, string address2, string subnetMask)
        {
            // Text that fails to parse, or an address that is IPv6, gives false rather than an
            // exception.
            if (IPAddress.TryParse(address1, out var localClientSettingAddress)
                && IPAddress.TryParse(subnetMask, out var localClientSettingSubnet)
                && IPAddress.TryParse(address2, out var settingsAddress)
                && localClientSettingAddress.AddressFamily == AddressFamily.InterNetwork
                && settingsAddress.AddressFamily == AddressFamily.InterNetwork)
            {
                // Get bytes of address and subnet mask
                var subnetMaskBytes = localClientSettingSubnet.GetAddressBytes();
                var localClientBytes = localClientSettingAddress.GetAddressBytes();
                var settingsAddressBytes = settingsAddress.GetAddressBytes();

                // Compare address IP to current network address
                for (var i = 0; i < 4; i++)
                {
                    var subnetMaskByte = subnetMaskBytes[i];

                    if ((localClientBytes[i] & subnetMaskByte) == (settingsAddressBytes[i] & subnetMaskByte))
                    {
                        continue;
                    }

                    return false;
                }

                return true;
            }

            return false;
        }
    }
}
