/*
 * Lists a device's network shares as an immutable list, cancellably.
 */
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.Shares;

namespace CameraCompanion.Devices.Storage.NetworkStorage
{
    internal interface INetworkShareService
    {
        Task<IImmutableList<NetworkShare>> ListNetworkSharesAsync(Device device, CancellationToken ct);
    }
}
