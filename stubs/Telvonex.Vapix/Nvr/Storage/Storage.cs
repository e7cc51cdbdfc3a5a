// Stand-in for the maker's Vapix API (Telvonex.Vapix.Nvr.Storage): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Nvr.Storage
{
    public class NvrListedNetworkShare
    {
        public NvrListedNetworkShare(string shareId, string description, string path, string userName, string mac, long quotaSizeMB, long usedSizeMB)
        {
            this.ShareId = shareId;
            this.Description = description;
            this.Path = path;
            this.UserName = userName;
            this.Mac = mac;
            this.QuotaSizeMB = quotaSizeMB;
            this.UsedSizeMB = usedSizeMB;
        }

        public string ShareId { get; }

        public string Description { get; }

        public string Path { get; }

        public string UserName { get; }

        public string Mac { get; }

        public long QuotaSizeMB { get; }

        public long UsedSizeMB { get; }
    }

    public class NvrStorageDevice
    {
        public NvrStorageDevice(string serial, string description, string address, string macAddress)
        {
            this.Serial = serial;
            this.Description = description;
            this.Address = address;
            this.MacAddress = macAddress;
        }

        public string Serial { get; }

        public string Description { get; }

        public string Address { get; }

        public string MacAddress { get; }
    }

    public interface IStorageClient
    {
        Task<string> AddShareAsync(VapixDevice device, string serial, string description, string password, long quota, CancellationToken ct);

        Task<string> CreateStorageDeviceAsync(VapixDevice device, string serial, string description, CancellationToken ct);

        Task<string> CreateTunnelDeviceAsync(VapixDevice device, string serial, string description, string userName, string password, string address, CancellationToken ct);

        Task<string> UpdateTunnelDeviceAsync(VapixDevice device, string serial, string description, string userName, string password, string address, CancellationToken ct);

        Task DeleteStorageDeviceAsync(VapixDevice device, string serial, CancellationToken ct);

        Task<IEnumerable<NvrListedNetworkShare>> ListSharesAsync(VapixDevice device, CancellationToken ct);

        Task<IEnumerable<NvrStorageDevice>> ListStorageDevicesAsync(VapixDevice device, CancellationToken ct);

        Task RemoveShareAsync(VapixDevice device, string serial, CancellationToken ct);

        Task UpdateShareAsync(VapixDevice device, string serial, CancellationToken ct, long? quota = null, string description = null, string userName = null, string password = null);
    }

    internal class StorageClient : IStorageClient
    {
        public Task<string> AddShareAsync(VapixDevice device, string serial, string description, string password, long quota, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<string>("AddShare"));
        }

        public Task<string> CreateStorageDeviceAsync(VapixDevice device, string serial, string description, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<string>("CreateStorageDevice"));
        }

        public Task<string> CreateTunnelDeviceAsync(VapixDevice device, string serial, string description, string userName, string password, string address, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<string>("CreateTunnelDevice"));
        }

        public Task<string> UpdateTunnelDeviceAsync(VapixDevice device, string serial, string description, string userName, string password, string address, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<string>("TunnelDevice"));
        }

        public Task DeleteStorageDeviceAsync(VapixDevice device, string serial, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"DeleteStorageDeviceAsync({serial})");
            return Task.CompletedTask;
        }

        public Task<IEnumerable<NvrListedNetworkShare>> ListSharesAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult<IEnumerable<NvrListedNetworkShare>>(state.Load<List<NvrListedNetworkShare>>("NvrListedNetworkShare", new List<NvrListedNetworkShare>()).ToList());
        }

        public Task<IEnumerable<NvrStorageDevice>> ListStorageDevicesAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult<IEnumerable<NvrStorageDevice>>(state.Load<List<NvrStorageDevice>>("NvrStorageDevice", new List<NvrStorageDevice>()).ToList());
        }

        public Task RemoveShareAsync(VapixDevice device, string serial, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"RemoveShareAsync({serial})");
            return Task.CompletedTask;
        }

        public Task UpdateShareAsync(VapixDevice device, string serial, CancellationToken ct, long? quota = null, string description = null, string userName = null, string password = null)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"UpdateShareAsync({serial}, {quota}, {description}, {userName}, {password})");
            return Task.CompletedTask;
        }
    }
}
