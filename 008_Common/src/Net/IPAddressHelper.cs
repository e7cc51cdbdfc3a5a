/*
 * Lists the IPv4 addresses the local host resolves for itself, by querying DNS with an empty host
 * name and dropping every other address family.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Common.Net
{
    public class IPAddressHelper : IIPAddressHelper
    {
        public IEnumerable<IPAddress> LocalIpv4Addresses
        {
            get
            {
                return Dns
                    .GetHostAddresses(string.Empty)
                    .Where(c => c.AddressFamily == AddressFamily.InterNetwork);
            }
        }
    }
}
