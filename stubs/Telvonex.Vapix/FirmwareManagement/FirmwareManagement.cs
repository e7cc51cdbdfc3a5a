// Stand-in for the maker's Vapix API (Telvonex.Vapix.FirmwareManagement): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.FirmwareManagement
{
    public class FirmwareManagementStatus
    {
        public FirmwareManagementStatus(string activeFirmwareVersion, bool isCommitted)
        {
            this.ActiveFirmwareVersion = activeFirmwareVersion;
            this.IsCommitted = isCommitted;
        }

        public string ActiveFirmwareVersion { get; }

        public bool IsCommitted { get; }
    }

    public interface IFirmwareManagementClient
    {
        Task CommitAsync(VapixDevice device, CancellationToken ct);

        Task PurgeAsync(VapixDevice device, CancellationToken ct);

        Task<FirmwareManagementStatus> StatusAsync(VapixDevice device, CancellationToken ct);
    }

    internal class FirmwareManagementClient : IFirmwareManagementClient
    {
        public Task CommitAsync(VapixDevice device, CancellationToken ct)
        {
            DeviceHost.Authorized(device).Save("FirmwareCommitted", true);
            return Task.CompletedTask;
        }

        public Task PurgeAsync(VapixDevice device, CancellationToken ct)
        {
            DeviceHost.Authorized(device).Record("PurgeAsync()");
            return Task.CompletedTask;
        }

        /// <summary>The running firmware is the one Properties.Firmware.Version names; it is committed once committed.</summary>
        public Task<FirmwareManagementStatus> StatusAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            lock (state)
            {
                state.Parameters.TryGetValue("Properties.Firmware.Version", out var version);
                return Task.FromResult(new FirmwareManagementStatus(version, state.Load("FirmwareCommitted", false)));
            }
        }
    }
}
