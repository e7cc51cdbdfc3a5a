/*
 * Creates a fresh UdpSocketWrapper on each call; its socket is built only when first used.
 */
using System.Net.Sockets;

namespace Common.Net
{
    public class UdpSocketWrapperFactory : IUdpSocketWrapperFactory
    {
        public IUdpSocketWrapper Create(AddressFamily addressFamily)
        {
            return new UdpSocketWrapper(addressFamily);
        }
    }
}
