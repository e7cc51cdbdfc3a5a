// Stand-in for the maker's Vapix API (Telvonex.Vapix.Nvr.Info): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Nvr.Info
{
    public class NvrCapabilities
    {
        public NvrCapabilities(int maxDevices, int storageCapacityInMB)
        {
            this.MaxDevices = maxDevices;
            this.StorageCapacityInMB = storageCapacityInMB;
        }

        public int MaxDevices { get; }

        public int StorageCapacityInMB { get; }
    }

    public interface IInfoClient
    {
        Task<string> GetFirmwareVersionAsync(VapixDevice device, CancellationToken ct);

        Task<NvrCapabilities> GetCapabilitiesAsync(VapixDevice device, CancellationToken ct);

        Task<string> GetHardwareIdAsync(VapixDevice device, CancellationToken ct);
    }

    internal class InfoClient : IInfoClient
    {
        public Task<string> GetFirmwareVersionAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Parameters.TryGetValue("Properties.Firmware.Version", out var version) ? version : null);
        }

        /// <summary>
        /// What the recorder reports of itself: a device for each of its PoE ports, and the
        /// capacity of its disk (DiskInformation); or the capabilities it was given.
        /// </summary>
        public Task<NvrCapabilities> GetCapabilitiesAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            var ports = state.Items<Poe.PortStatus>("PoePorts");
            int portCount;
            lock (ports)
            {
                portCount = ports.Count;
            }

            var disk = state.Load<Disk.DiskInformation>("DiskInformation");
            return Task.FromResult(state.Load("NvrCapabilities", new NvrCapabilities(portCount, (int)(disk?.Capacity ?? 0))));
        }

        public Task<string> GetHardwareIdAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Parameters.TryGetValue("Properties.System.HardwareID", out var hardwareId) ? hardwareId : null);
        }
    }
}
