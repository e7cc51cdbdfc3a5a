/*
 * Creates a UDP socket wrapper for the given address family.
 */
using System.Net.Sockets;

namespace Common.Net
{
    public interface IUdpSocketWrapperFactory
    {
        IUdpSocketWrapper Create(AddressFamily addressFamily);
    }
}
