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
        public Task<NetworkShareTestResult> TestNetworkStorageAsync(VapixDevice device, string niceName, string address, string shareName, string userName, string password, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<NetworkShareTestResult>("NetworkShareTestResult"));
        }

        public Task<string> AddNetworkShareAsync(VapixDevice device, string niceName, string address, string shareName, string userName, string password, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<string>("AddNetworkShare"));
        }

        public Task<string> RemoveNetworkShareAsync(VapixDevice device, string shareId, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<string>("RemoveNetworkShare"));
        }

        public Task<string> BindNetworkShareAsync(VapixDevice device, string shareId, CancellationToken ct, bool autoMount = true)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<string>("BindNetworkShare"));
        }

        public Task UnbindNetworkShareAsync(VapixDevice device, string shareId, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"UnbindNetworkShareAsync({shareId})");
            return Task.CompletedTask;
        }

        public Task<IEnumerable<NetworkShare>> ListNetworkSharesAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult<IEnumerable<NetworkShare>>(state.Load<List<NetworkShare>>("NetworkShare", new List<NetworkShare>()).ToList());
        }
    }
}
