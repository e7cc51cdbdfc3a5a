// Stand-in for the maker's Vapix API (Telvonex.Vapix.Nvr.Ipv4): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Nvr.Ipv4
{
    public class Ipv4Configuration
    {
        public Ipv4Configuration(string address, string subnetMask, bool dhcpEnabled)
        {
            this.Address = address;
            this.SubnetMask = subnetMask;
            this.DhcpEnabled = dhcpEnabled;
        }

        public string Address { get; }

        public string SubnetMask { get; }

        public bool DhcpEnabled { get; }
    }

    public interface IIpv4Client
    {
        Task<Ipv4Configuration> GetIpv4ConfigurationAsync(VapixDevice device, CancellationToken ct, TimeSpan? timeout = null);
    }

    internal class Ipv4Client : IIpv4Client
    {
        /// <summary>
        /// The recorder's network configuration; by default its address with the mask its address's
        /// class implies (127.0.0.1: 255.0.0.0), none for a host name.
        /// </summary>
        public Task<Ipv4Configuration> GetIpv4ConfigurationAsync(VapixDevice device, CancellationToken ct, TimeSpan? timeout = null)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load("Ipv4Configuration", new Ipv4Configuration(device.Address, ClassfulMask(device.Address), false)));
        }

        private static string ClassfulMask(string address)
        {
            if (!IPAddress.TryParse(address, out var ip) || ip.AddressFamily != AddressFamily.InterNetwork)
            {
                return null;
            }

            var first = ip.GetAddressBytes()[0];
            return first < 128 ? "255.0.0.0" : first < 192 ? "255.255.0.0" : first < 224 ? "255.255.255.0" : null;
        }
    }
}
