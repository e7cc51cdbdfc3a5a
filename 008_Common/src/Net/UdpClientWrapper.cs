/*
 * Wraps a UdpClient that is created, configured and bound to the given local endpoint only on
 * first use, through a Lazy that every member reaches via Value. Multicast membership, sending,
 * receiving and socket options all act on that one bound client. Disposal closes it once and marks
 * the wrapper, so later joins, drops and receives throw ObjectDisposedException.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Common.Net
{
    using Telvonex.Core.Logging;

    public class UdpClientWrapper : IUdpClientWrapper
    {
        /// <summary>
        /// Receive buffer size in bytes. It is set before binding, and a larger buffer lets more
        /// datagrams wait between Receive calls.
        /// </summary>
        private const int ReceiveBufferSize = 50_0000;
        private readonly Lazy<UdpClient> udpClient;
        private bool isDisposed;

        public UdpClientWrapper(EndPoint localEndPoint)
        {
            // The factory runs once, on the first access to Value. If it throws, Lazy in its
            // default mode caches the exception and rethrows it on every later access.
            this.udpClient = new Lazy<UdpClient>(() =>
            {
                UdpClient client = null;
                try
                {
                    client = new UdpClient();

                    client.Client.ReceiveBufferSize = ReceiveBufferSize;
                    // ReuseAddress is set before Bind, where it takes effect, so other sockets may
                    // bind the same address and port.
                    client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

                    client.Client.Bind(localEndPoint);

                    // Handing the client out and nulling the local keeps the finally block from
                    // closing it; the finally block closes the client only when configuration or
                    // Bind threw.
                    var resultClient = client;
                    client = null;
                    return resultClient;
                }
                finally
                {
                    if (client != null)
                    {
                        try
                        {
                            client.Close();
                        }
                        catch (SocketException e)
                        {
                            Log.Warn("Socket exception when closing the UDP client: {0}", e);
                        }
                        catch (ObjectDisposedException e)
                        {
                            Log.Warn("Socket exception when disposing the UDP client: {0}", e);
                        }
                        catch (NullReferenceException e)
                        {
                            Log.Warn("Null reference exception when closing the UDP client: {0}", e);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Reading this forces the socket to be created and bound. If the endpoint was given port
        /// 0, it reveals the port the system chose.
        /// </summary>
        public EndPoint LocalEndPoint => this.udpClient.Value.Client.LocalEndPoint;

        public void Close()
        {
            this.udpClient.Value.Close();
        }

        public void DropMulticastGroup(IPAddress multicastAddress)
        {
            this.ThrowIfDisposed();
            this.udpClient.Value.DropMulticastGroup(multicastAddress);
        }

        public void JoinMulticastGroup(IPAddress multicastAddress, IPAddress localAddress)
        {
            this.ThrowIfDisposed();
            this.udpClient.Value.JoinMulticastGroup(multicastAddress, localAddress);
        }

        public void SetIPMulticastTimeToLive(int ipMulticastTimeToLive)
        {
            this.udpClient.Value.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, ipMulticastTimeToLive);
        }

        public void SetReceiveTimeout(int timeout)
        {
            this.udpClient.Value.Client.ReceiveTimeout = timeout;
        }

        /// <summary>
        /// Does not check the disposed flag. Instead, an ObjectDisposedException or
        /// NullReferenceException during the send is rethrown as a SocketException with a fixed
        /// error code.
        /// </summary>
        public async Task<int> SendAsync(byte[] data, int numberOfBytes, IPEndPoint endpoint)
        {
            try
            {
                Log.Debug("Sending announcement on interface {0}", this.udpClient.Value.Client.LocalEndPoint);
                // Sends only the first numberOfBytes bytes of the array.
                return await Task<int>.Factory.FromAsync(this.udpClient.Value.BeginSend, this.udpClient.Value.EndSend, data, numberOfBytes, endpoint, null);
            }
            catch (ObjectDisposedException)
            {
                throw new SocketException(10058);
            }
            catch (NullReferenceException)
            {
                throw new SocketException(10058);
            }
        }

        public UdpResponse Receive()
        {
            this.ThrowIfDisposed();

            // The endpoint starts as any address with port 0. Receive overwrites it with the
            // datagram's sender, which is then passed on in the UdpResponse.
            var ep = new IPEndPoint(IPAddress.Any, 0);
            return new UdpResponse(this.udpClient.Value.Receive(ref ep), ep);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the first call closes the client, and the flag makes repeated calls harmless.
        /// Reading Value here creates and binds the client if nothing used it before.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    this.udpClient.Value.Close();
                }

                this.isDisposed = true;
            }
        }

        private void ThrowIfDisposed()
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }
        }
    }
}
