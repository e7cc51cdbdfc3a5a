/*
 * Asynchronous recorder storage operations, each taking a device and a cancellation token. The
 * calls create a storage device; create, update and delete external devices; list storage devices;
 * and add, update, remove and list network shares. AddShareAsync returns NvrNetworkShareInfo, and
 * the list calls return immutable lists; every other call returns a boolean.
 */
using Telvonex.Vapix.Disks;
using System.Collections.Immutable;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
using Common;

namespace CameraCompanion.Devices.Nvr.Storage
{
    internal interface INvrStorageApiService
    {
        Task<bool> CreateStorageDeviceAsync(Device device, SerialNumber serial, CancellationToken ct);

        /// <summary>
        /// Takes the recorder device plus the camera's serial, credentials and address;
        /// UpdateExternalDeviceAsync below takes the same arguments.
        /// </summary>
        Task<bool> CreateExternalDeviceAsync(Device nvrDevice, SerialNumber cameraSerial, NetworkCredential externalDeviceCredentials, string cameraAddress, CancellationToken ct);

        Task<bool> UpdateExternalDeviceAsync(Device nvrDevice, SerialNumber cameraSerial, NetworkCredential externalDeviceCredentials, string cameraAddress, CancellationToken ct);

        Task<bool> DeleteExternalDeviceAsync(Device device, SerialNumber serial, CancellationToken ct);

        Task<IImmutableList<NvrListedStorageDevice>> ListStorageDevicesAsync(Device device, CancellationToken ct);

        Task<NvrNetworkShareInfo> AddShareAsync(Device device, NvrNetworkShareParameters nvrShareCreationInfo, CancellationToken ct);

        /// <summary>
        /// Removal is keyed by a serial number, whereas adding and updating take
        /// NvrNetworkShareParameters.
        /// </summary>
        Task<bool> RemoveShareAsync(Device device, SerialNumber serial, CancellationToken ct);

        Task<bool> UpdateShareAsync(Device device, NvrNetworkShareParameters nvrNetworkShareParameters, CancellationToken ct);

        Task<IImmutableList<NvrListedNetworkShareInfo>> ListSharesAsync(Device device, CancellationToken ct);
    }
}
