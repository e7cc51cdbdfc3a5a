/*
 * Declares the lifecycle of network shares on a device. A share described by NetworkShareInfo can
 * be tested and added. After that it is referred to by a string share ID for binding, unbinding
 * and removal. All shares can be listed as an immutable list.
 */
using CameraCompanion.Devices;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.Shares;
using CameraCompanion.Devices.Storage.NetworkStorage;

namespace CameraCompanion.Wrappers.Vapix.Shares
{
    public interface IShareClientWrapper
    {
        Task<NetworkShareTestResult> TestNetworkShareAsync(Device device, NetworkShareInfo networkShare, CancellationToken ct);
        Task<string> AddNetworkShareAsync(Device device, NetworkShareInfo networkShare, CancellationToken ct);
        Task<string> RemoveNetworkShareAsync(Device device, string shareId, CancellationToken ct);
        /// <summary>
        /// autoMount is optional and defaults to false, so a caller must ask for it explicitly.
        /// </summary>
        Task<string> BindNetworkShareAsync(Device device, string shareId, CancellationToken ct, bool autoMount = false);
        Task UnbindNetworkShareAsync(Device device, string shareId, CancellationToken ct);
        Task<IImmutableList<NetworkShare>> ListNetworkSharesAsync(Device device, CancellationToken ct);
    }
}
