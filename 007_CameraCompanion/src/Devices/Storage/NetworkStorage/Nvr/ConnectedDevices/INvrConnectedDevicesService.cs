/*
 * Fetches the devices directly connected to a device as an immutable list, cancellably.
 */
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.ConnectedDevices
{
    public interface INvrConnectedDevicesService
    {
        Task<IImmutableList<DirectlyConnectedDevice>> GetDevicesAsync(Device device, CancellationToken ct);
    }
}
