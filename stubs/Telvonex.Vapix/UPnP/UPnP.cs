// Stand-in for the maker's Vapix API (Telvonex.Vapix.UPnP): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.UPnP
{
    public class UPnPConfiguration
    {
        public bool Enabled { get; set; }

        public string FriendlyName { get; set; }
    }

    public interface IUPnPClient
    {
        Task<UPnPConfiguration> GetUPnPInfoAsync(VapixDevice device, CancellationToken ct);

        Task SetUPnPConfigurationAsync(VapixDevice device, UPnPConfiguration configuration, CancellationToken ct);
    }

    internal class UPnPClient : IUPnPClient
    {
        public Task<UPnPConfiguration> GetUPnPInfoAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load("UPnPConfiguration", new UPnPConfiguration()));
        }

        public Task SetUPnPConfigurationAsync(VapixDevice device, UPnPConfiguration configuration, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Save("UPnPConfiguration", configuration);
            return Task.CompletedTask;
        }
    }
}
