// Stand-in for the maker's Vapix API (Telvonex.Vapix.Shares): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Shares
{
    public class NetworkShare
    {
        public NetworkShare(string shareId, string niceName, string address, string path, string userName, string diskId = null, bool isBound = false)
        {
            this.ShareId = shareId;
            this.NiceName = niceName;
            this.Address = address;
            this.Path = path;
            this.UserName = userName;
            this.DiskId = diskId;
            this.IsBound = isBound;
        }

        public string ShareId { get; }

        public string NiceName { get; }

        public string Address { get; }

        public string Path { get; }

        public string UserName { get; }

        internal string Password { get; set; }

        public string DiskId { get; internal set; }

        public bool IsBound { get; internal set; }
    }

    public class NetworkShareTestResult
    {
        public NetworkShareTestResult(bool success, string error = null)
        {
            this.Success = success;
            this.Error = error;
        }

        public bool Success { get; }

        public string Error { get; }
    }

    public interface IShareClient
    {
        Task<NetworkShareTestResult> TestNetworkStorageAsync(VapixDevice device, string niceName, string address, string shareName, string userName, string password, CancellationToken ct);

        Task<string> AddNetworkShareAsync(VapixDevice device, string niceName, string address, string shareName, string userName, string password, CancellationToken ct);

        Task<string> RemoveNetworkShareAsync(VapixDevice device, string shareId, CancellationToken ct);

        Task<string> BindNetworkShareAsync(VapixDevice device, string shareId, CancellationToken ct, bool autoMount = true);

        Task UnbindNetworkShareAsync(VapixDevice device, string shareId, CancellationToken ct);

        Task<IEnumerable<NetworkShare>> ListNetworkSharesAsync(VapixDevice device, CancellationToken ct);
    }

    internal class ShareClient : IShareClient
    {
        /// <summary>The stand-in device reaches no share: a test passes when the share is fully named.</summary>
        public Task<NetworkShareTestResult> TestNetworkStorageAsync(VapixDevice device, string niceName, string address, string shareName, string userName, string password, CancellationToken ct)
        {
            DeviceHost.Authorized(device);
            var named = !string.IsNullOrWhiteSpace(address) && !string.IsNullOrWhiteSpace(shareName);
            return Task.FromResult(new NetworkShareTestResult(named, named ? null : "Address and share name are required."));
        }

        public Task<string> AddNetworkShareAsync(VapixDevice device, string niceName, string address, string shareName, string userName, string password, CancellationToken ct)
        {
            var shares = DeviceHost.Authorized(device).Items<NetworkShare>("NetworkShares");
            lock (shares)
            {
                var id = "share" + (shares.Count + 1);
                shares.Add(new NetworkShare(id, niceName, address, shareName, userName) { Password = password });
                Publish(DeviceHost.Of(device), shares);
                return Task.FromResult(id);
            }
        }

        public Task<string> RemoveNetworkShareAsync(VapixDevice device, string shareId, CancellationToken ct)
        {
            var shares = DeviceHost.Authorized(device).Items<NetworkShare>("NetworkShares");
            lock (shares)
            {
                shares.RemoveAll(s => s.ShareId == shareId);
                Publish(DeviceHost.Of(device), shares);
                return Task.FromResult(shareId);
            }
        }

        public Task<string> BindNetworkShareAsync(VapixDevice device, string shareId, CancellationToken ct, bool autoMount = true)
        {
            var share = this.Find(device, shareId);
            share.IsBound = true;
            share.DiskId = "NetworkShare";
            // The bound share is the device's network disk, as its disk list shows it (unmounted until mounted).
            var disks = DeviceHost.Authorized(device).Items<Disks.Disk>("Disks");
            lock (disks)
            {
                if (!disks.Any(d => d.Id == share.DiskId))
                {
                    disks.Add(new Disks.Disk(share.DiskId, share.NiceName, autoMount ? Disks.DiskStatus.Mounted : Disks.DiskStatus.Unmounted, Disks.DiskFileSystem.Unknown, 0, 0, "S1"));
                }
            }

            return Task.FromResult(share.DiskId);
        }

        public Task UnbindNetworkShareAsync(VapixDevice device, string shareId, CancellationToken ct)
        {
            var share = this.Find(device, shareId);
            var disks = DeviceHost.Authorized(device).Items<Disks.Disk>("Disks");
            lock (disks)
            {
                disks.RemoveAll(d => d.Id == share.DiskId);
            }

            share.IsBound = false;
            share.DiskId = null;
            return Task.CompletedTask;
        }

        public Task<IEnumerable<NetworkShare>> ListNetworkSharesAsync(VapixDevice device, CancellationToken ct)
        {
            var shares = DeviceHost.Authorized(device).Items<NetworkShare>("NetworkShares");
            lock (shares)
            {
                return Task.FromResult<IEnumerable<NetworkShare>>(shares.ToList());
            }
        }

        /// <summary>The device's shares as its parameters show them (NetworkShare.N0, N1 ... in the order added).</summary>
        private static void Publish(DeviceRecord state, List<NetworkShare> shares)
        {
            lock (state)
            {
                foreach (var name in state.Parameters.Keys.Where(k => k.StartsWith("NetworkShare.N", StringComparison.Ordinal)).ToList())
                {
                    state.Parameters.Remove(name);
                }

                for (var i = 0; i < shares.Count; i++)
                {
                    var group = "NetworkShare.N" + i + ".";
                    state.Parameters[group + "Name"] = shares[i].NiceName;
                    state.Parameters[group + "Address"] = shares[i].Address;
                    state.Parameters[group + "Share"] = shares[i].Path;
                    state.Parameters[group + "Username"] = shares[i].UserName ?? string.Empty;
                    state.Parameters[group + "ShareId"] = shares[i].ShareId;
                }
            }
        }

        private NetworkShare Find(VapixDevice device, string shareId)
        {
            var shares = DeviceHost.Authorized(device).Items<NetworkShare>("NetworkShares");
            lock (shares)
            {
                return shares.FirstOrDefault(s => s.ShareId == shareId) ?? throw new VapixException($"No share {shareId} on {device}.");
            }
        }
    }
}
