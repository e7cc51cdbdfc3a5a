/*
 * Wraps a UDP datagram socket of the given address family, which is created only when a member
 * first touches it. Timeouts, Connect, Send and Receive all pass straight through to that one
 * socket.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Common.Net
{
    public class UdpSocketWrapper : IUdpSocketWrapper
    {
        private readonly Lazy<Socket> socket;
        private bool isDisposed;

        public UdpSocketWrapper(AddressFamily addressFamily)
        {
            this.socket = new Lazy<Socket>(() => new Socket(addressFamily, SocketType.Dgram, ProtocolType.Udp));
        }

        /// <summary>
        /// This property is not tied to the socket. It holds whatever a caller sets and starts as
        /// AddressFamily.Unspecified, while the socket's family comes from the constructor
        /// argument.
        /// </summary>
        public AddressFamily AddressFamily { get; set; }

        public int ReceiveTimeout
        {
            get => this.socket.Value.ReceiveTimeout;
            set => this.socket.Value.ReceiveTimeout = value;
        }

        public int SendTimeout
        {
            get => this.socket.Value.SendTimeout;
            set => this.socket.Value.SendTimeout = value;
        }

        /// <summary>
        /// Connect fixes the remote endpoint, which Send and Receive rely on because they take no
        /// endpoint, so Connect must be called first.
        /// </summary>
        public void Connect(IPAddress address, int port)
        {
            this.socket.Value.Connect(address, port);
        }

        public int Send(byte[] buffer)
        {
            return this.socket.Value.Send(buffer);
        }

        public int Receive(byte[] buffer)
        {
            return this.socket.Value.Receive(buffer);
        }
        
        public void Close()
        {
            this.socket.Value.Close();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    this.socket.Value.Close();
                }

                this.isDisposed = true;
            }
        }
    }
}
