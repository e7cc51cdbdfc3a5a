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
            var shares = DeviceHost.Authorized(device).Items<NvrListedNetworkShare>("NvrShares");
            lock (shares)
            {
                if (shares.Any(s => s.ShareId == serial))
                {
                    throw new VapixException($"Share {serial} exists on {device}.");
                }

                shares.Add(new NvrListedNetworkShare(serial, description, "/" + serial, serial, null, quota, 0));
                return Task.FromResult(serial);
            }
        }

        public Task<string> CreateStorageDeviceAsync(VapixDevice device, string serial, string description, CancellationToken ct)
        {
            return Task.FromResult(this.Put(device, new NvrStorageDevice(serial, description, null, null)));
        }

        public Task<string> CreateTunnelDeviceAsync(VapixDevice device, string serial, string description, string userName, string password, string address, CancellationToken ct)
        {
            return Task.FromResult(this.Put(device, new NvrStorageDevice(serial, description, address, null)));
        }

        public Task<string> UpdateTunnelDeviceAsync(VapixDevice device, string serial, string description, string userName, string password, string address, CancellationToken ct)
        {
            return Task.FromResult(this.Put(device, new NvrStorageDevice(serial, description, address, null)));
        }

        public Task DeleteStorageDeviceAsync(VapixDevice device, string serial, CancellationToken ct)
        {
            var devices = DeviceHost.Authorized(device).Items<NvrStorageDevice>("NvrStorageDevices");
            lock (devices)
            {
                devices.RemoveAll(d => d.Serial == serial);
            }

            return Task.CompletedTask;
        }

        public Task<IEnumerable<NvrListedNetworkShare>> ListSharesAsync(VapixDevice device, CancellationToken ct)
        {
            var shares = DeviceHost.Authorized(device).Items<NvrListedNetworkShare>("NvrShares");
            lock (shares)
            {
                return Task.FromResult<IEnumerable<NvrListedNetworkShare>>(shares.ToList());
            }
        }

        public Task<IEnumerable<NvrStorageDevice>> ListStorageDevicesAsync(VapixDevice device, CancellationToken ct)
        {
            var devices = DeviceHost.Authorized(device).Items<NvrStorageDevice>("NvrStorageDevices");
            lock (devices)
            {
                return Task.FromResult<IEnumerable<NvrStorageDevice>>(devices.ToList());
            }
        }

        public Task RemoveShareAsync(VapixDevice device, string serial, CancellationToken ct)
        {
            var shares = DeviceHost.Authorized(device).Items<NvrListedNetworkShare>("NvrShares");
            lock (shares)
            {
                shares.RemoveAll(s => s.ShareId == serial);
            }

            return Task.CompletedTask;
        }

        public Task UpdateShareAsync(VapixDevice device, string serial, CancellationToken ct, long? quota = null, string description = null, string userName = null, string password = null)
        {
            var shares = DeviceHost.Authorized(device).Items<NvrListedNetworkShare>("NvrShares");
            lock (shares)
            {
                var index = shares.FindIndex(s => s.ShareId == serial);
                if (index < 0)
                {
                    throw new VapixException($"No share {serial} on {device}.");
                }

                var old = shares[index];
                shares[index] = new NvrListedNetworkShare(serial, description ?? old.Description, old.Path, userName ?? old.UserName, old.Mac, quota ?? old.QuotaSizeMB, old.UsedSizeMB);
            }

            return Task.CompletedTask;
        }

        private string Put(VapixDevice device, NvrStorageDevice storageDevice)
        {
            var devices = DeviceHost.Authorized(device).Items<NvrStorageDevice>("NvrStorageDevices");
            lock (devices)
            {
                devices.RemoveAll(d => d.Serial == storageDevice.Serial);
                devices.Add(storageDevice);
                return storageDevice.Serial;
            }
        }
    }
}
