// Stand-in for the maker's Vapix API (Telvonex.Vapix.AssignIP): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.AssignIP
{
    public interface IAssignIPClient
    {
        Task EnableDhcpAsync(VapixDevice device, CancellationToken ct);

        Task SetStaticIpAsync(VapixDevice device, string address, string subnetMask, string defaultRouter, CancellationToken ct);
    }

    internal class AssignIPClient : IAssignIPClient
    {
        public Task EnableDhcpAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            lock (state)
            {
                state.Parameters["Network.BootProto"] = "dhcp";
            }

            return Task.CompletedTask;
        }

        public Task SetStaticIpAsync(VapixDevice device, string address, string subnetMask, string defaultRouter, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            lock (state)
            {
                state.Parameters["Network.BootProto"] = "none";
                state.Parameters["Network.IPAddress"] = address;
                state.Parameters["Network.SubnetMask"] = subnetMask;
                state.Parameters["Network.DefaultRouter"] = defaultRouter;
            }

            return Task.CompletedTask;
        }
    }
}
