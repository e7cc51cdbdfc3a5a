/*
 * Returns, by serial number, the listed NVR network shares as an immutable list; there is no
 * cancellation token.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
using Common;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.ConnectedDevices.Private
{
    internal interface INvrNetworkSharesCache
    {
        Task<IImmutableList<NvrListedNetworkShareInfo>> GetAsync(SerialNumber serialNumber);
    }
}
