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

    /// <summary>One video source of a device; it is reached as its device is.</summary>
    public class VapixVideoSource : VapixDevice
    {
        public VapixVideoSource(VapixDevice device, int videoSourceIndex)
            : base(device.Address, device.Port, device.Credentials, device.SecurityMode, device.NetworkInterfaceId)
        {
            this.Device = device;
            this.VideoSourceIndex = videoSourceIndex;
        }

        public VapixDevice Device { get; }

        public int VideoSourceIndex { get; }
    }
}
