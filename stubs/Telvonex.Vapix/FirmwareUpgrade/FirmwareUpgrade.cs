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
        /// <summary>Takes the firmware file; the new firmware runs uncommitted until it is committed.</summary>
        public async Task<bool> StartFirmwareUpgradeAsync(VapixDevice device, Stream firmware, CancellationToken ct, TimeSpan? timeout = null)
        {
            var state = DeviceHost.Authorized(device);
            using (var copy = new MemoryStream())
            {
                await firmware.CopyToAsync(copy, 81920, ct).ConfigureAwait(false);
                if (copy.Length == 0)
                {
                    throw new VapixException($"Empty firmware file for {device}.");
                }

                state.Record($"StartFirmwareUpgradeAsync({copy.Length} bytes)");
            }

            state.Save("FirmwareCommitted", false);
            return true;
        }
    }
}
