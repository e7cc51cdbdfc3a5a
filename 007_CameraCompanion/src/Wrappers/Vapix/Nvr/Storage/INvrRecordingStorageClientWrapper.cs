using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.Nvr;
using Telvonex.Vapix.Recordings.Storage;
using CameraCompanion.Devices;
using System.Collections.Generic;

namespace CameraCompanion.Wrappers.Vapix.Nvr.Storage
{
    /// <summary>
    /// Contract for reading and setting per-disk recording storage quotas. When diskId is null,
    /// limits are requested without naming a disk.
    /// </summary>
    public interface INvrRecordingStorageClientWrapper
    {
        /// <summary> Gets the recording storage limits </summary>
        Task<NvrResponse<RecordingStorageResult, IEnumerable<StorageLimit>>> GetRecordingStorageLimitsAsync(
            Device device, CancellationToken ct, string diskId = null);

        /// <summary> Sets the storage quota limit of a disk </summary>
        Task<bool> SetRecordingStorageLimitAsync(Device device, string diskId, long size, CancellationToken ct);
    }
}
