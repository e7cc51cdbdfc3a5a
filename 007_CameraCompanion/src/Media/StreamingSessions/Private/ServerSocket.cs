using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace CameraCompanion.Media.StreamingSessions.Private
{
    /// <summary>
    /// The listening socket of the local streaming server: it listens on this machine only, on a
    /// port the system picks, and hands each accepted connection to the given action until it is
    /// disposed.
    /// </summary>
    internal sealed class ServerSocket : IServerSocket, IDisposable
    {
        private readonly Action<Socket> connectionReceived;
        private readonly Socket listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        public ServerSocket(Action<Socket> connectionReceived)
        {
            this.connectionReceived = connectionReceived;
        }

        public IPEndPoint GetLocalEndPoint() => (IPEndPoint)this.listener.LocalEndPoint;

        public void Start()
        {
            this.listener.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            this.listener.Listen((int)SocketOptionName.MaxConnections);
            this.AcceptConnectionsAsync().FailOnFaulted();
        }

        public void Dispose()
        {
            this.listener.Dispose();
        }

        private async Task AcceptConnectionsAsync()
        {
            try
            {
                while (true)
                {
                    this.connectionReceived(await this.listener.AcceptAsync());
                }
            }
            catch (Exception e) when (e is ObjectDisposedException || e is SocketException)
            {
                // Disposing the listener ends the loop.
            }
        }
    }
}
