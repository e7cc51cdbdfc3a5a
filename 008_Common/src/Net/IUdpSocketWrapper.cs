/*
 * Thin synchronous UDP socket abstraction: set the family and timeouts, connect to one address and
 * port, then send and receive byte buffers, with int results.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Common.Net
{
    public interface IUdpSocketWrapper : IDisposable
    {
        AddressFamily AddressFamily { get; set; }

        int ReceiveTimeout { get; set; }

        int SendTimeout { get; set; }

        void Connect(IPAddress address, int port);

        int Send(byte[] buffer);

        int Receive(byte[] buffer);

        void Close();
    }
}
