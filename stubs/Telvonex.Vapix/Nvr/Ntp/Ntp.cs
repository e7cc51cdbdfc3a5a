// Stand-in for the maker's Vapix API (Telvonex.Vapix.Nvr.Ntp): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Nvr.Ntp
{
    public interface INtpClient
    {
        Task<string> GetNtpServerAsync(VapixDevice device, CancellationToken ct);

        Task SetNtpServerAsync(VapixDevice device, string ntpAddress, CancellationToken ct);
    }

    internal class NtpClient : INtpClient
    {
        public Task<string> GetNtpServerAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<string>("NtpServer"));
        }

        public Task SetNtpServerAsync(VapixDevice device, string ntpAddress, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Save("NtpServer", ntpAddress);
            return Task.CompletedTask;
        }
    }
}
