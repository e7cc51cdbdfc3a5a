// Stand-in for the maker's Vapix API (Telvonex.Vapix.FirmwareUpgrade): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.FirmwareUpgrade
{
    public interface IFirmwareUpgradeClient
    {
        Task<bool> StartFirmwareUpgradeAsync(VapixDevice device, Stream firmware, CancellationToken ct, TimeSpan? timeout = null);
    }

    internal class FirmwareUpgradeClient : IFirmwareUpgradeClient
    {
        public Task<bool> StartFirmwareUpgradeAsync(VapixDevice device, Stream firmware, CancellationToken ct, TimeSpan? timeout = null)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<bool>("StartFirmwareUpgrade"));
        }
    }
}
