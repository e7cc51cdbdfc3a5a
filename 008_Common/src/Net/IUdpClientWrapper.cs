/*
 * Abstraction over a UDP client. It joins and drops multicast groups, sets multicast TTL and
 * receive timeout, sends asynchronously and receives synchronously, and is disposable.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Common.Net
{
    public interface IUdpClientWrapper : IDisposable
    {
        EndPoint LocalEndPoint { get; }

        void Close();

        void DropMulticastGroup(IPAddress multicastAddress);

        void JoinMulticastGroup(IPAddress multicastAddress, IPAddress localAddress);

        void SetIPMulticastTimeToLive(int ipMulticastTimeToLive);

        void SetReceiveTimeout(int timeout);

        Task<int> SendAsync(byte[] data, int numberOfBytes, IPEndPoint endpoint);

        UdpResponse Receive();
    }
}
