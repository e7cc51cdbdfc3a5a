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
            return Task.FromResult(new NvrIpv6Info(state.Load("NvrIpv6Status", NvrIpv6Status.Disabled), state.Load<string>("NvrIpv6Address")));
        }
    }
}
