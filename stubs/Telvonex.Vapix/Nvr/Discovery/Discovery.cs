// Stand-in for the maker's Vapix API (Telvonex.Vapix.Nvr.Discovery): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Nvr.Discovery
{
    public class DiscoveredDevice
    {
        public DiscoveredDevice(string macAddress, string interfaceType)
        {
            this.MacAddress = macAddress;
            this.InterfaceType = interfaceType;
        }

        public string MacAddress { get; }

        /// <summary>Where the device is connected, such as a PoE port.</summary>
        public string InterfaceType { get; }
    }

    public interface IDiscoveryClient
    {
        Task<IEnumerable<DiscoveredDevice>> GetDiscoveredDevicesAsync(VapixDevice device, CancellationToken ct);
    }

    internal class DiscoveryClient : IDiscoveryClient
    {
        public Task<IEnumerable<DiscoveredDevice>> GetDiscoveredDevicesAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult<IEnumerable<DiscoveredDevice>>(state.Items<DiscoveredDevice>("DiscoveredDevices").ToList());
        }
    }
}
