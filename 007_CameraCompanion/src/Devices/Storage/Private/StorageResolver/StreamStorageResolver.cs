/*
 * Resolves the NVR storage a camera streams its recordings to. It asks which device provides the
 * camera's recorded video, gives up when that is the camera itself, and otherwise gathers the
 * NVR's listed devices, the camera's stream error flag and the NVR's capabilities from caches.
 * When capabilities are missing, the storage is returned unavailable with empty values. NVRs that
 * support the disk CGI take capacity from their capabilities and retention from recording groups.
 * Others need the camera's volume and that volume's storage limit, and every missing piece makes
 * the storage unavailable and is logged by reason.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix.Recordings.Storage;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching.Nvr;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
using CameraCompanion.Metadata.Nvr.RecordingStatus;
using CameraCompanion.Recordings.ActionRules.RecordingGroups;
using CameraCompanion.Recordings.RecordedVideoProvider;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.Private.StorageResolver
{
    /// <summary>
    /// Stream storage implementation
    /// </summary>
    internal class StreamStorageResolver : IStreamStorageResolver
    {
        private readonly INvrDevicesCache nvrDevicesCache;
        private readonly INvrVolumesCache nvrVolumesCache;
        private readonly INvrStorageLimitCache storageLimitCache;
        private readonly IRecordingStatusCache recorderStatusCache;
        private readonly INvrCapabilitiesCache nvrCapabilitiesCache;
        private readonly IRecordingGroupCache recordingGroupCache;
        private readonly IRecordedVideoProviderService recordedVideoProviderService;
        private readonly IDeviceFactory deviceFactory;

        public StreamStorageResolver(
            INvrDevicesCache nvrDevicesCache, 
            INvrVolumesCache nvrVolumesCache, 
            INvrStorageLimitCache storageLimitCache, 
            IRecordingStatusCache recorderStatusCache, 
            INvrCapabilitiesCache nvrCapabilitiesCache, 
            IRecordingGroupCache recordingGroupCache, 
            IRecordedVideoProviderService recordedVideoProviderService,
            IDeviceFactory deviceFactory)
        {
            this.nvrDevicesCache = nvrDevicesCache;
            this.nvrVolumesCache = nvrVolumesCache;
            this.storageLimitCache = storageLimitCache;
            this.recorderStatusCache = recorderStatusCache;
            this.nvrCapabilitiesCache = nvrCapabilitiesCache;
            this.recordingGroupCache = recordingGroupCache;
            this.recordedVideoProviderService = recordedVideoProviderService;
            this.deviceFactory = deviceFactory;
        }

        public async Task<IStorage> TryGetAsync(Camera camera)
        {
            // Guard before camera.SerialNumber is read in the next call.
            camera.RequiresNotNull();

            var nvrSerialNumber = await recordedVideoProviderService.GetAsync(camera.SerialNumber, CancellationToken.None);
            
            // When the camera provides its own recorded video, there is no separate NVR storage to
            // resolve.
            if (nvrSerialNumber == camera.SerialNumber)
            {
                return null;
            }

            Device nvrDevice = deviceFactory.Create(nvrSerialNumber);
            

            // These three lookups are awaited one after another, before any branch, so both
            // branches and the error logging can use the device entry and the stream error flag.
            NvrListedStorageDevice deviceForCamera = await TryGetStorageDeviceAsync(nvrDevice, camera).ConfigureAwait(false);
            bool nvrRetrieveStreamError = await recorderStatusCache.HasErrorAsync(camera.SerialNumber).ConfigureAwait(false); // NOTE: This is not specific for Edge Storage
            NvrCapabilitiesInfo capabilitiesInfo = await nvrCapabilitiesCache.TryGetAsync(nvrDevice.SerialNumber).ConfigureAwait(false);

            if (capabilitiesInfo is null)
            {
                LogStorageError(camera, true, deviceForCamera, nvrRetrieveStreamError);
                // Without capabilities there is no size data: empty storage id, zero sizes, 30
                // days retention, unavailable.
                return new StreamStorage(nvrDevice.SerialNumber, string.Empty, 0L, 0L, 30, false);
            }

            // Get storage info
            if (capabilitiesInfo.SupportsDiskCgi)
            {
                // In this branch availability depends only on the listed device and the stream
                // error flag; volumes and storage limits are not consulted.
                bool isAvailable = deviceForCamera != null && !nvrRetrieveStreamError;
                if (!isAvailable)
                {
                    LogStorageError(camera, false, deviceForCamera, nvrRetrieveStreamError);
                }

                var retentionTimeInDays = await recordingGroupCache.GetRetentionTimeInDaysAsync(nvrDevice, camera).ConfigureAwait(false);
                // Free space is always passed as 0 here, and the total comes from the
                // capabilities' StorageCapacityInMB.
                return new StreamStorage(nvrDevice.SerialNumber, "HDD_DISK", 0L, capabilitiesInfo.StorageCapacityInMB, retentionTimeInDays, isAvailable);
            }
            else
            {
                // Older AMC versions does not support the new API

                NvrStorageVolumeInfo volumeForCamera = await TryGetVolumeAsync(nvrDevice, camera).ConfigureAwait(false);
                // When the volume is null, this still runs and matches a limit whose DiskId is
                // null.
                StorageLimit limitForCamera = await TryGetStorageLimitAsync(nvrDevice, volumeForCamera).ConfigureAwait(false);

                // All four conditions must hold; for example, a found device and volume with no
                // matching limit makes the storage unavailable.
                bool isAvailable = deviceForCamera != null && volumeForCamera != null && limitForCamera != null && !nvrRetrieveStreamError;
                if (!isAvailable)
                {
                    LogStorageErrorWithVolume(camera, deviceForCamera, volumeForCamera, limitForCamera, nvrRetrieveStreamError);
                }

                // The subtraction binds tighter than ??, so free space is Size minus UsedSize, for
                // example 1000 - 400 = 600, and becomes 0 when either side is null; a missing
                // volume gives an empty storage id and 30 days retention.
                return new StreamStorage(nvrDevice.SerialNumber, volumeForCamera?.StorageId ?? string.Empty, limitForCamera?.Size - limitForCamera?.UsedSize ?? 0L, limitForCamera?.Size ?? 0L, volumeForCamera?.MaxAge ?? 30, isAvailable);
            }
        }

        /// <summary>
        /// The camera is matched by comparing the listed entry's MacAddress with the camera serial
        /// number as a string; SingleOrDefault returns null when none match and throws when more
        /// than one does.
        /// </summary>
        private async Task<NvrListedStorageDevice> TryGetStorageDeviceAsync(Device nvrDevice, Camera camera)
        {
            var nvrDevices = await nvrDevicesCache.GetAsync((string)nvrDevice.SerialNumber).ConfigureAwait(false);
            return nvrDevices.SingleOrDefault(d => d.MacAddress == camera.SerialNumber.ToString());
        }

        private async Task<NvrStorageVolumeInfo> TryGetVolumeAsync(Device nvrDevice, Camera camera)
        {
            IEnumerable<NvrStorageVolumeInfo> volumes = await nvrVolumesCache.GetAsync(nvrDevice.SerialNumber).ConfigureAwait(false);
            // Uses the same MacAddress-to-serial matching as the device lookup, with the same null
            // and duplicate behaviour.
            return volumes.SingleOrDefault(v => v.MacAddress == camera.SerialNumber.ToString());
        }

        private async Task<StorageLimit> TryGetStorageLimitAsync(Device nvrDevice, NvrStorageVolumeInfo volumeForCamera)
        {
            IEnumerable<StorageLimit> limits = await storageLimitCache.GetAsync(nvrDevice.SerialNumber).ConfigureAwait(false);
            // Links the camera's volume to its limit through the volume's StorageId and the
            // limit's DiskId.
            return limits.SingleOrDefault(v => v.DiskId == volumeForCamera?.StorageId);
        }

        /// <summary>
        /// Joins the reasons with commas; for example, a missing device and limit log "Storage
        /// error: missing device, missing limits for" followed by the camera.
        /// </summary>
        private static void LogStorageErrorWithVolume(Camera camera, NvrListedStorageDevice deviceForCamera, NvrStorageVolumeInfo volumeForCamera, StorageLimit limitForCamera, bool nvrRetrieveStreamError)
        {
            List<string> reasons = new List<string>();

            if (deviceForCamera is null) reasons.Add("missing device");
            if (volumeForCamera is null) reasons.Add("missing volume");
            if (limitForCamera is null) reasons.Add("missing limits");
            if (nvrRetrieveStreamError) reasons.Add("NVR unable to retrieve stream from camera");
            string reasonsString = string.Join(", ", reasons.ToArray());
            Log.Warn($"Storage error: {reasonsString} for {camera}");
        }

        /// <summary>
        /// The missing-capabilities path passes true and so always logs at least that reason; the
        /// disk CGI path passes false and calls this only when the device is missing or the stream
        /// error flag is set.
        /// </summary>
        private static void LogStorageError(Camera camera, bool missingApiInformation, NvrListedStorageDevice deviceForCamera, bool nvrRetrieveStreamError)
        {
            List<string> reasons = new List<string>();
            if (missingApiInformation) reasons.Add("missing NVR capabilities");
            if (deviceForCamera is null) reasons.Add("missing device");
            if (nvrRetrieveStreamError) reasons.Add("NVR unable to retrieve stream from camera");
            string reasonsString = string.Join(", ", reasons.ToArray());
            Log.Warn($"Storage error: {reasonsString} for {camera}");
        }
    }
}
