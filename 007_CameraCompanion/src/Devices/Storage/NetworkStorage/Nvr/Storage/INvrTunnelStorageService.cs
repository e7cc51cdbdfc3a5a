/*
 * Creates or updates an external device on an NVR for a camera using stream credentials; both
 * return a boolean. Unlike INvrStorageApiService, it takes the camera as a Device.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage
{
    internal interface INvrTunnelStorageService
    {
        Task<bool> CreateExternalDeviceAsync(Device nvrDevice, Device cameraDevice, NetworkCredential streamCredentials,
            CancellationToken ct);

        Task<bool> UpdateExternalDeviceAsync(Device nvrDevice, Device cameraDevice, NetworkCredential streamCredentials,
            CancellationToken ct);
    }
}
