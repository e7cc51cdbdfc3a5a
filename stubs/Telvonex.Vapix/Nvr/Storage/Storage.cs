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
        public NvrListedNetworkShare(string shareId, string description, string path, string userName, string mac, uint quotaSizeMB, uint usedSizeMB)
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

        public uint QuotaSizeMB { get; }

        public uint UsedSizeMB { get; }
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

    /// <summary>The outcome a recorder reports for a storage or tunnel device request.</summary>
    public enum NvrDeviceResult
    {
        Success,
        AlreadyExists,
        NotFound
    }

    /// <summary>A share the recorder created: where it is and the account that reaches it.</summary>
    public class NvrNetworkShare
    {
        public NvrNetworkShare(string sharePath, string userName, string password)
        {
            this.SharePath = sharePath;
            this.UserName = userName;
            this.Password = password;
        }

        public string SharePath { get; }

        public string UserName { get; }

        public string Password { get; }
    }

    public interface IStorageClient
    {
        Task<NvrNetworkShare> AddShareAsync(VapixDevice device, string serial, string description, string password, long quota, CancellationToken ct);

        Task<NvrDeviceResult> CreateStorageDeviceAsync(VapixDevice device, string serial, string description, CancellationToken ct);

        Task<NvrDeviceResult> CreateTunnelDeviceAsync(VapixDevice device, string serial, string description, string userName, string password, string address, CancellationToken ct);

        Task<NvrDeviceResult> UpdateTunnelDeviceAsync(VapixDevice device, string serial, string description, string userName, string password, string address, CancellationToken ct);

        Task<NvrDeviceResult> DeleteStorageDeviceAsync(VapixDevice device, string serial, CancellationToken ct);

        Task<IReadOnlyList<NvrListedNetworkShare>> ListSharesAsync(VapixDevice device, CancellationToken ct);

        Task<IEnumerable<NvrStorageDevice>> ListStorageDevicesAsync(VapixDevice device, CancellationToken ct);

        Task<bool> RemoveShareAsync(VapixDevice device, string serial, CancellationToken ct);

        Task<bool> UpdateShareAsync(VapixDevice device, string serial, CancellationToken ct, long? quota = null, string description = null, string userName = null, string password = null);
    }

    internal class StorageClient : IStorageClient
    {
        public Task<NvrNetworkShare> AddShareAsync(VapixDevice device, string serial, string description, string password, long quota, CancellationToken ct)
        {
            var shares = DeviceHost.Authorized(device).Items<NvrListedNetworkShare>("NvrShares");
            lock (shares)
            {
                if (shares.Any(s => s.ShareId == serial))
                {
                    throw new VapixException($"Share {serial} exists on {device}.");
                }

                // The recorder names a device's share share_<serial>, which is how the program knows its shares.
                shares.Add(new NvrListedNetworkShare(serial, description, "share_" + serial, serial, serial, (uint)quota, 0));
                return Task.FromResult(new NvrNetworkShare("share_" + serial, serial, password));
            }
        }

        public Task<NvrDeviceResult> CreateStorageDeviceAsync(VapixDevice device, string serial, string description, CancellationToken ct)
        {
            // A storage device (not a tunnel) has no address of its own on the recorder: it lists an empty one.
            return Task.FromResult(this.Put(device, new NvrStorageDevice(serial, description, string.Empty, serial), false));
        }

        public Task<NvrDeviceResult> CreateTunnelDeviceAsync(VapixDevice device, string serial, string description, string userName, string password, string address, CancellationToken ct)
        {
            return Task.FromResult(this.Put(device, new NvrStorageDevice(serial, description, address, serial), false));
        }

        public Task<NvrDeviceResult> UpdateTunnelDeviceAsync(VapixDevice device, string serial, string description, string userName, string password, string address, CancellationToken ct)
        {
            return Task.FromResult(this.Put(device, new NvrStorageDevice(serial, description, address, serial), true));
        }

        public Task<NvrDeviceResult> DeleteStorageDeviceAsync(VapixDevice device, string serial, CancellationToken ct)
        {
            var devices = DeviceHost.Authorized(device).Items<NvrStorageDevice>("NvrStorageDevices");
            lock (devices)
            {
                return Task.FromResult(devices.RemoveAll(d => d.Serial == serial) > 0 ? NvrDeviceResult.Success : NvrDeviceResult.NotFound);
            }
        }

        public Task<IReadOnlyList<NvrListedNetworkShare>> ListSharesAsync(VapixDevice device, CancellationToken ct)
        {
            var shares = DeviceHost.Authorized(device).Items<NvrListedNetworkShare>("NvrShares");
            lock (shares)
            {
                return Task.FromResult<IReadOnlyList<NvrListedNetworkShare>>(shares.ToList());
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

        public Task<bool> RemoveShareAsync(VapixDevice device, string serial, CancellationToken ct)
        {
            var shares = DeviceHost.Authorized(device).Items<NvrListedNetworkShare>("NvrShares");
            lock (shares)
            {
                return Task.FromResult(shares.RemoveAll(s => s.ShareId == serial) > 0);
            }
        }

        public Task<bool> UpdateShareAsync(VapixDevice device, string serial, CancellationToken ct, long? quota = null, string description = null, string userName = null, string password = null)
        {
            var shares = DeviceHost.Authorized(device).Items<NvrListedNetworkShare>("NvrShares");
            lock (shares)
            {
                var index = shares.FindIndex(s => s.ShareId == serial);
                if (index < 0)
                {
                    return Task.FromResult(false);
                }

                var old = shares[index];
                shares[index] = new NvrListedNetworkShare(serial, description ?? old.Description, old.Path, userName ?? old.UserName, old.Mac, quota.HasValue ? (uint)quota.Value : old.QuotaSizeMB, old.UsedSizeMB);
            }

            return Task.FromResult(true);
        }

        /// <summary>Adds a device entry, or replaces one when updating; adding one that exists, or updating one that doesn't, changes nothing.</summary>
        private NvrDeviceResult Put(VapixDevice device, NvrStorageDevice storageDevice, bool update)
        {
            var devices = DeviceHost.Authorized(device).Items<NvrStorageDevice>("NvrStorageDevices");
            lock (devices)
            {
                var exists = devices.Any(d => d.Serial == storageDevice.Serial);
                if (exists != update)
                {
                    return update ? NvrDeviceResult.NotFound : NvrDeviceResult.AlreadyExists;
                }

                devices.RemoveAll(d => d.Serial == storageDevice.Serial);
                devices.Add(storageDevice);
                return NvrDeviceResult.Success;
            }
        }
    }
}
