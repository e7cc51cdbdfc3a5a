// Stand-in for the maker's Vapix API (Telvonex.Vapix.Ntp): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Ntp
{
    public class NtpClientInfo
    {
        public NtpClientInfo(bool enabled, NtpServersSource serversSource, IList<string> staticServers, IList<string> advertisedServers)
        {
            this.Enabled = enabled;
            this.ServersSource = serversSource;
            this.StaticServers = staticServers ?? new List<string>();
            this.AdvertisedServers = advertisedServers ?? new List<string>();
        }

        public bool Enabled { get; }

        public NtpServersSource ServersSource { get; }

        public IList<string> StaticServers { get; }

        public IList<string> AdvertisedServers { get; }
    }

    public enum NtpServersSource
    {
        Static,
        Dhcp
    }

    public class TimeSyncResult
    {
    }

    public interface INtpClient
    {
        Task<NtpClientInfo> GetNtpInfoAsync(VapixDevice device, CancellationToken ct);

        Task SetNtpClientConfigurationAsync(VapixDevice device, bool enabled, NtpServersSource serversSource, IEnumerable<string> staticServers, CancellationToken ct);
    }

    internal class NtpClient : INtpClient
    {
        public Task<NtpClientInfo> GetNtpInfoAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load("NtpClientInfo", new NtpClientInfo(true, NtpServersSource.Dhcp, null, null)));
        }

        public Task SetNtpClientConfigurationAsync(VapixDevice device, bool enabled, NtpServersSource serversSource, IEnumerable<string> staticServers, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            lock (state)
            {
                var advertised = state.Load<NtpClientInfo>("NtpClientInfo")?.AdvertisedServers;
                state.Save("NtpClientInfo", new NtpClientInfo(enabled, serversSource, staticServers?.ToList(), advertised));
            }

            return Task.CompletedTask;
        }
    }
}
