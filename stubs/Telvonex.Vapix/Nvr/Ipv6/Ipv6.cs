// Stand-in for the maker's Vapix API (Telvonex.Vapix.Nvr.Ipv6): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Nvr.Ipv6
{
    public enum NvrIpv6Status
    {
        Unknown,
        NotSupported,
        Disabled,
        Enabled
    }

    /// <summary>A recorder's IPv6 state and the address it reports.</summary>
    public class NvrIpv6Info
    {
        public NvrIpv6Info(NvrIpv6Status ipv6Status, string ipv6Address)
        {
            this.Ipv6Status = ipv6Status;
            this.Ipv6Address = ipv6Address;
        }

        public NvrIpv6Status Ipv6Status { get; }

        public string Ipv6Address { get; }
    }

    public interface IIpv6Client
    {
        Task<bool> EnableIpv6Async(VapixDevice device, CancellationToken ct);

        Task<NvrIpv6Info> GetIpv6InfoAsync(VapixDevice device, CancellationToken ct, TimeSpan? timeout = null);
    }

    internal class Ipv6Client : IIpv6Client
    {
        public Task<bool> EnableIpv6Async(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            if (state.Load("NvrIpv6Status", NvrIpv6Status.Disabled) == NvrIpv6Status.NotSupported)
            {
                return Task.FromResult(false);
            }

            state.Save("NvrIpv6Status", NvrIpv6Status.Enabled);
            return Task.FromResult(true);
        }

        public Task<NvrIpv6Info> GetIpv6InfoAsync(VapixDevice device, CancellationToken ct, TimeSpan? timeout = null)
        {
            var state = DeviceHost.Authorized(device);
            var status = state.Load("NvrIpv6Status", NvrIpv6Status.Disabled);
            return Task.FromResult(new NvrIpv6Info(status, state.Load<string>("NvrIpv6Address") ?? (status == NvrIpv6Status.Enabled ? LinkLocal(state) : string.Empty)));
        }

        /// <summary>
        /// The link-local address a device with IPv6 enabled takes from its MAC address (its serial
        /// number, Properties.System.SerialNumber), as EUI-64 gives it; an empty address without one.
        /// </summary>
        internal static string LinkLocal(DeviceRecord state)
        {
            lock (state)
            {
                if (!state.Parameters.TryGetValue("Properties.System.SerialNumber", out var serial) || serial.Length != 12 ||
                    !ulong.TryParse(serial, global::System.Globalization.NumberStyles.HexNumber, null, out var mac))
                {
                    return string.Empty;
                }

                var b = BitConverter.GetBytes(mac);
                var id = new byte[] { (byte)(b[5] ^ 0x02), b[4], b[3], 0xff, 0xfe, b[2], b[1], b[0] };
                return new global::System.Net.IPAddress(new byte[] { 0xfe, 0x80, 0, 0, 0, 0, 0, 0 }.Concat(id).ToArray()).ToString();
            }
        }
    }
}
