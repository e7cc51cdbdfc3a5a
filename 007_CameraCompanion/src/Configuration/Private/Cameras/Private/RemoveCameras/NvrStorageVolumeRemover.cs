/*
 * Removes the storage volume that each NVR keeps for a camera, but only when the recordings are to
 * be removed. ExecuteAsync walks every known NVR one after another and looks up, in the volume
 * cache, the single volume whose MAC address matches the camera's serial number. For a match it
 * first sets that storage's recording limit to zero and then deletes the volume. NVRs without a
 * match are skipped, and a VapixException on one NVR is logged while the loop goes on to the rest.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching.Nvr;
using CameraCompanion.Configuration.Operations.RemoveCameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using CameraCompanion.Wrappers.Vapix.Nvr.Storage;
using CameraCompanion.Wrappers.Vapix.Nvr.Storage.Volume;
using Common;

namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
    internal class NvrStorageVolumeRemover : IRemoveCameraOperation
    {
        // A value of 0 will disable recording storage limit. With other words - use maximum size of available storage. 
        private const long DisableRecordingLimitSize = 0L;

        private readonly INvrStorageVolumeClientWrapper nvrStorageVolumeClientWrapper;
        private readonly INvrRecordingStorageClientWrapper nvrRecordingStorageClientWrapper;
        private readonly INvrVolumesCache nvrVolumesCache;
        private readonly INvrService nvrService;

        public NvrStorageVolumeRemover(
            INvrStorageVolumeClientWrapper nvrStorageVolumeClientWrapper,
            INvrRecordingStorageClientWrapper nvrRecordingStorageClientWrapper,
            INvrVolumesCache nvrVolumesCache,
            INvrService nvrService)
        {
            this.nvrStorageVolumeClientWrapper = nvrStorageVolumeClientWrapper;
            this.nvrRecordingStorageClientWrapper = nvrRecordingStorageClientWrapper;
            this.nvrVolumesCache = nvrVolumesCache;
            this.nvrService = nvrService;
        }

        public OperationOrder OperationOrder => OperationOrder.RemoveStorageVolume;

        public Task<bool> ShouldExecuteAsync(Camera camera, RemoveCameraOptions options)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));
            Parameter.RequiresNotNull(options, nameof(options));

            // The step is skipped unless RemoveRecordings is set, so volumes survive a removal
            // that keeps recordings.
            return Task.FromResult(options.RemoveRecordings);
        }

        public async Task<RemoveCameraFlow> ExecuteAsync(Camera camera, RemoveCameraOptions options, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));
            Parameter.RequiresNotNull(options, nameof(options));

            Log.Info($"Removing storage volumes for camera {camera}");

            var result = true;
            // NVRs are handled in sequence, not in parallel: each lookup and both calls are
            // awaited before the next NVR starts.
            foreach (var nvr in nvrService.Devices)
            {
                var volume = await TryGetVolumeAsync(camera, nvr.SerialNumber);
                // A null volume means this NVR has no volume for the camera, so nothing is sent to
                // it.
                if (volume == null)
                {
                    continue;
                }

                try
                {
                    // The limit is cleared before the delete, and both calls use the same
                    // StorageId. If the limit call throws, the delete is not attempted on this
                    // NVR.
                    var disableRecordingLimitResult = await nvrRecordingStorageClientWrapper.SetRecordingStorageLimitAsync(nvr, volume.StorageId, DisableRecordingLimitSize, ct);
                    var deleteVolume = await nvrStorageVolumeClientWrapper.DeleteStorageVolumeAsync(nvr, volume.StorageId, ct);
                    result = result && deleteVolume && disableRecordingLimitResult;
                }
                catch (VapixException ex)
                {
                    result = false;
                    Log.Warn($"Storage volume remover failed for {camera}. {ex}.");
                }
            }

            return RemoveCameraFlow.Continue;
        }

        private async Task<NvrStorageVolumeInfo> TryGetVolumeAsync(Camera camera, string nvrSerial)
        {
            // The volume's MAC address is compared with the serial number ignoring case, so "ab12"
            // matches "AB12". SingleOrDefault returns null when nothing matches and throws
            // InvalidOperationException when two or more match. Because this lookup runs outside
            // the try in ExecuteAsync, that exception leaves the step.
            return (await nvrVolumesCache.GetAsync(nvrSerial))
                .SingleOrDefault(v => string.Equals(v.MacAddress, camera.SerialNumber, System.StringComparison.OrdinalIgnoreCase));
        }
    }
}
