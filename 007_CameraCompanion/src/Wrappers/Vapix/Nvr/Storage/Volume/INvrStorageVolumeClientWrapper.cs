using CameraCompanion.Devices;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.Nvr.Poe;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;

namespace CameraCompanion.Wrappers.Vapix.Nvr.Storage.Volume
{
    /// <summary>
    /// Contract for managing recorder storage volumes. Volumes are created from a serial number,
    /// but updated and deleted by the storage id the recorder returns. maxAge is passed as a plain
    /// int on both create and update, so one value stays consistent between them.
    /// </summary>
    public interface INvrStorageVolumeClientWrapper
    {
        /// <summary> Creates a storage volume </summary>
        Task<CreateStorageVolumeResult> CreateStorageVolumeAsync(Device device, global::Common.SerialNumber serialNumber, int maxAge, CancellationToken ct);

        /// <summary> Updates the storage volume</summary>
        Task<bool> UpdateStorageVolumeAsync(Device device, string storageId, int maxAge, CancellationToken ct);

        /// <summary> Lists all storage volumes </summary>
        Task<IEnumerable<NvrStorageVolumeInfo>> ListStorageVolumesAsync(Device device, CancellationToken ct);

        /// <summary> Removes the storage volume </summary>
        Task<bool> DeleteStorageVolumeAsync(Device device, string storageId, CancellationToken ct);
    }
}
