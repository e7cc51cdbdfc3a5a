// Stand-in for the maker's Vapix API (Telvonex.Vapix.Nvr.Disk): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Nvr.Disk
{
    public class DiskInformation
    {
        public DiskInformation(uint capacity, uint usedCapacity)
        {
            this.Capacity = capacity;
            this.UsedCapacity = usedCapacity;
        }

        public uint Capacity { get; }

        public uint UsedCapacity { get; }
    }

    public class DiskSmartStatus
    {
        public DiskSmartStatus(bool smartDiskStatus, int diskTemperature)
        {
            this.SmartDiskStatus = smartDiskStatus;
            this.DiskTemperature = diskTemperature;
        }

        public bool SmartDiskStatus { get; }

        public int DiskTemperature { get; }
    }

    public interface IDiskInformationClient
    {
        Task<DiskInformation> GetDiskInformationAsync(VapixDevice device, CancellationToken ct);
    }

    internal class DiskInformationClient : IDiskInformationClient
    {
        public Task<DiskInformation> GetDiskInformationAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<DiskInformation>("DiskInformation"));
        }
    }

    public interface IDiskSmartStatusClient
    {
        Task<DiskSmartStatus> GetDiskSmartStatusAsync(VapixDevice device, CancellationToken ct);
    }

    internal class DiskSmartStatusClient : IDiskSmartStatusClient
    {
        public Task<DiskSmartStatus> GetDiskSmartStatusAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<DiskSmartStatus>("DiskSmartStatus"));
        }
    }
}
