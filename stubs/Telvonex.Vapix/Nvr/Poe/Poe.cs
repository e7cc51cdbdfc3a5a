// Stand-in for the maker's Vapix API (Telvonex.Vapix.Nvr.Poe): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Nvr.Poe
{
    public class PortStatus
    {
        public PortStatus(uint portNumber, bool enabled, string description, double classPowerLimit, string extra)
        {
            this.PortNumber = portNumber;
            this.Enabled = enabled;
            this.Description = description;
            this.ClassPowerLimit = classPowerLimit;
            this.Extra = extra;
        }

        public uint PortNumber { get; }

        public bool Enabled { get; internal set; }

        public string Description { get; }

        public double ClassPowerLimit { get; }

        public string Extra { get; }
    }

    public interface IPoeClient
    {
        Task<IEnumerable<PortStatus>> GetPortStatusListAsync(VapixDevice device, CancellationToken ct);

        Task SetPortModeAsync(VapixDevice device, uint port, bool mode, CancellationToken ct);
    }

    internal class PoeClient : IPoeClient
    {
        /// <summary>The recorder's PoE ports, kept under Items&lt;PortStatus&gt;("PoePorts").</summary>
        public Task<IEnumerable<PortStatus>> GetPortStatusListAsync(VapixDevice device, CancellationToken ct)
        {
            var ports = DeviceHost.Authorized(device).Items<PortStatus>("PoePorts");
            lock (ports)
            {
                return Task.FromResult<IEnumerable<PortStatus>>(ports.ToList());
            }
        }

        public Task SetPortModeAsync(VapixDevice device, uint port, bool mode, CancellationToken ct)
        {
            var ports = DeviceHost.Authorized(device).Items<PortStatus>("PoePorts");
            lock (ports)
            {
                var status = ports.FirstOrDefault(p => p.PortNumber == port) ?? throw new VapixException($"No PoE port {port} on {device}.");
                status.Enabled = mode;
            }

            return Task.CompletedTask;
        }
    }
}
