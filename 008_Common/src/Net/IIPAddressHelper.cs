/*
 * Supplies the local machine's IPv4 addresses as an enumerable.
 */
using System.Collections.Generic;
using System.Net;

namespace Common.Net
{
    public interface IIPAddressHelper
    {
        IEnumerable<IPAddress> LocalIpv4Addresses { get; }
    }
}
