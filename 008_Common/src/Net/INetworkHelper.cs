/*
 * Network queries: the computer's DNS addresses on a device's subnet, given the device address and
 * mask, and the interface addresses.
 */
using System.Collections.Generic;
using System.Net;

namespace Common.Net
{
    public interface INetworkHelper
    {
        IList<string> GetDnsAddressesOnSameSubnetFromComputer(string deviceIpAddress, string subnetMask);

        IEnumerable<IPAddress> GetInterfaceAddresses();
    }
}
