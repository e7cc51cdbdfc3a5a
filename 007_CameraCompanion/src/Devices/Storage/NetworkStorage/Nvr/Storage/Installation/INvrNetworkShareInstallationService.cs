using CameraCompanion.Cameras;
using Common;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Installation
{
    /// <summary>
    /// Sets up a network share on a recorder for one camera, picked out by its serial number.
    /// </summary>
    public interface INvrNetworkShareInstallationService
    {
        /// <summary>
        /// Prepares TrepshareId storage for camera in the local Nvr network storage.
        /// </summary>
        /// <returns><see cref="NetworkShareInfo"/> if prepared, null if failed.</returns>
        Task<NetworkShareInfo> PrepareStorageAsync(NvrDeviceStorageInfo nvrDeviceStorageInfo, SerialNumber serial, CancellationToken ct);
    }
}
