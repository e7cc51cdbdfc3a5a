// Stand-in for the maker's Vapix device address: where a network camera or recorder is reached and with which credentials.
using System.Net;

namespace Telvonex.Vapix
{
    public enum SecurityMode
    {
        Http,
        Https
    }

    public class VapixDevice
    {
        public VapixDevice(string address, int port, NetworkCredential credentials, SecurityMode securityMode = SecurityMode.Http, string networkInterfaceId = null)
        {
            this.Address = address;
            this.Port = port;
            this.Credentials = credentials;
            this.SecurityMode = securityMode;
            this.NetworkInterfaceId = networkInterfaceId;
        }

        public string Address { get; }

        public int Port { get; }

        public NetworkCredential Credentials { get; }

        public SecurityMode SecurityMode { get; }

        public string NetworkInterfaceId { get; }

        public override string ToString()
        {
            return $"{this.Address}:{this.Port}";
        }
    }

    public class VapixVideoSource
    {
        public VapixVideoSource(VapixDevice device, int videoSourceIndex)
        {
            this.Device = device;
            this.VideoSourceIndex = videoSourceIndex;
        }

        public VapixDevice Device { get; }

        public int VideoSourceIndex { get; }

        public string Address => this.Device.Address;

        public int Port => this.Device.Port;
    }
}
