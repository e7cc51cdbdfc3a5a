/*
 * Pairs the bytes of one received datagram with the endpoint that sent it. The array is stored and
 * returned as given, not copied, so a change made by one holder is seen by all.
 */
using System.Net;
using Telvonex.Core.Contracts;

namespace Common.Net
{
    public class UdpResponse
    {
        private readonly byte[] data;

        public UdpResponse(byte[] data, IPEndPoint sender)
        {
            Parameter.RequiresNotNull(data, nameof(data));
            Parameter.RequiresNotNull(sender, nameof(sender));
            
            this.data = data;
            this.Sender = sender;
        }

        public IPEndPoint Sender { get; private set; }

        public byte[] GetData()
        {
            return this.data;
        }
    }
}
