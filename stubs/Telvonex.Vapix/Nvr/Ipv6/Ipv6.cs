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

    public interface IIpv6Client
    {
        Task EnableIpv6Async(VapixDevice device, CancellationToken ct);

        Task<NvrIpv6Status> GetIpv6InfoAsync(VapixDevice device, CancellationToken ct, TimeSpan? timeout = null);
    }

    internal class Ipv6Client : IIpv6Client
    {
        public Task EnableIpv6Async(VapixDevice device, CancellationToken ct)
        {
            DeviceHost.Authorized(device).Save("NvrIpv6Status", NvrIpv6Status.Enabled);
            return Task.CompletedTask;
        }

        public Task<NvrIpv6Status> GetIpv6InfoAsync(VapixDevice device, CancellationToken ct, TimeSpan? timeout = null)
        {
            return Task.FromResult(DeviceHost.Authorized(device).Load("NvrIpv6Status", NvrIpv6Status.Disabled));
        }
    }
}
