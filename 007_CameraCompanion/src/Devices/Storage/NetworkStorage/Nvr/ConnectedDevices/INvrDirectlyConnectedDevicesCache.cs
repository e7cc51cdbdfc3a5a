/*
 * Gets directly connected devices by serial number, as an immutable list and without a
 * cancellation token.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.ConnectedDevices
{
    public interface INvrDirectlyConnectedDevicesCache
    {
        Task<IImmutableList<DirectlyConnectedDevice>> GetAsync(SerialNumber serialNumber);
    }
}
