/*
 * Builds and caches, per NVR, a list of recording statuses for the cameras tied to that NVR's
 * storage. Retrieval takes one of two paths, depending on whether the device reports the
 * "disk-management" API. The disk path lists storage devices and queries each camera with the
 * fixed disk id "HDD_DISK" and a per-camera source string. The volume path lists storage volumes
 * and queries with each volume's storage id and no source. In both paths the per-camera lookups
 * run concurrently, and a VapixException becomes a per-camera error entry instead of failing the
 * list.
 */
using Autofac;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Vapix;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Api;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Devices.Nvr.Storage;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Recordings;
using CameraCompanion.Recordings.Cache;
using CameraCompanion.Wrappers.Vapix.Nvr.Storage.Volume;
using Common;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Sites.Access.User;

namespace CameraCompanion.Configuration.Caching.Nvr.Private
{
    [SingleInstance]
    internal class NvrRecordingStatusCache : 
        NvrCacheBase<IImmutableList<CameraRecordingStatus>>, INvrRecordingStatusCache
    {
        /// <summary>
        /// Administrator is the only access level listed for this cache.
        /// </summary>
        protected override UserAccessLevel[] ValidUserAccessLevels { get; } = { UserAccessLevel.Administrator };

        private readonly INvrStorageVolumeClientWrapper nvrStorageVolumeClientWrapper;
        private readonly INvrStorageApiService nvrStorageApiService;
        private readonly IRecordingService recordingService;
        private readonly ICameraService cameraService;
        private readonly IApiService apiService;

        public NvrRecordingStatusCache(INvrService nvrService, IDeviceSerialLocker deviceSerialLocker, ISimpleTaskCache<SerialNumber> simpleTaskCache, INvrStorageVolumeClientWrapper nvrStorageVolumeClientWrapper, INvrStorageApiService nvrStorageApiService, IRecordingService recordingService, ICameraService cameraService, IApiService apiService, ICurrentUserAccessLevelService currentUserAccessLevelService) :
            base(nvrService, deviceSerialLocker, simpleTaskCache, currentUserAccessLevelService)
        {
            this.nvrStorageVolumeClientWrapper = nvrStorageVolumeClientWrapper;
            this.nvrStorageApiService = nvrStorageApiService;
            this.recordingService = recordingService;
            this.cameraService = cameraService;
            this.apiService = apiService;
        }

        /// <summary>
        /// Reads the cached status list for the NVR and returns the first entry whose CameraId
        /// equals the given id. If no entry matches, FirstOrDefault yields the default value of
        /// CameraRecordingStatus.
        /// </summary>
        public async Task<CameraRecordingStatus> TryGetAsync(string nvrSerial, CameraId cameraId)
        {
            nvrSerial.RequiresNotNullOrWhiteSpace();

            return (await GetCachedValueAsync(nvrSerial)).FirstOrDefault(n => n.CameraId == cameraId);
        }

        protected override async Task<IImmutableList<CameraRecordingStatus>> RetrieveValueToCacheAsync(Device device, CancellationToken ct)
        {
            // The API check alone chooses the retrieval path, and any device without
            // "disk-management" falls back to the volume listing.
            if (await apiService.IsApiAvailableAsync(device, "disk-management", ct: ct).ConfigureAwait(false))
            {
                return await RetrieveUsingDiskAsync(device, ct);
            }

            return await RetrieveUsingVolumeAsync(device, ct);
        }

        /// <summary>
        /// An empty immutable array is the fallback value handed to the base cache.
        /// </summary>
        protected override IImmutableList<CameraRecordingStatus> GetDefaultValue(SerialNumber serialNumber) => ImmutableArray<CameraRecordingStatus>.Empty;

        private async Task<IImmutableList<CameraRecordingStatus>> RetrieveUsingDiskAsync(Device device, CancellationToken ct)
        {
            var tasks = new List<Task<CameraRecordingStatus>>();
            var cameraVolumes = await nvrStorageApiService.ListStorageDevicesAsync(device, ct);
            foreach (var nvrListedStorageDevice in cameraVolumes)
            {
                var nvrStorageVolumeInfo = nvrListedStorageDevice;
                // Cameras are matched to each storage device by its MAC address, so a storage
                // device with no cameras adds no tasks.
                var camerasForVolume = cameraService.GetCamerasForDevice(nvrStorageVolumeInfo.MacAddress);
                var cameraTasks = camerasForVolume.Select(camera =>
                    GetCameraRecordStatusAsync(device, camera, ct, "HDD_DISK",
                        $"{camera.SerialNumber}:{camera.VideoSourceIndex + 1}"));
                tasks.AddRange(cameraTasks);
            }

            // Each task started as AddRange enumerated the Select, so all lookups run
            // concurrently. WhenAll returns results in the order the tasks were added: storage
            // device by storage device, then camera order. An exception other than VapixException
            // from any lookup faults the whole retrieval.
            var cameraStatuses = await Task.WhenAll(tasks);
            return ImmutableArray.CreateRange(cameraStatuses);
        }
        
        private async Task<IImmutableList<CameraRecordingStatus>> RetrieveUsingVolumeAsync(Device device, CancellationToken ct)
        {
            var tasks = new List<Task<CameraRecordingStatus>>();
            var cameraVolumes = await nvrStorageVolumeClientWrapper.ListStorageVolumesAsync(device, ct);
            foreach (var nvrStorageVolumeInfo in cameraVolumes)
            {
                var camerasForVolume = cameraService.GetCamerasForDevice(nvrStorageVolumeInfo.MacAddress);
                var cameraTasks = camerasForVolume.Select(camera =>
                    GetCameraRecordStatusAsync(device, camera, ct, nvrStorageVolumeInfo.StorageId));
                tasks.AddRange(cameraTasks);
            }

            var cameraStatuses = await Task.WhenAll(tasks);
            return ImmutableArray.CreateRange(cameraStatuses);
        }

        /// <summary>
        /// On success, returns the oldest recording time for the given disk and optional source,
        /// with the storage error flag false.
        /// </summary>
        private async Task<CameraRecordingStatus> GetCameraRecordStatusAsync(Device device, Camera camera, CancellationToken ct, string diskId, string source = null)
        {
            try
            {
                var oldestRecordingTime = await recordingService.GetOldestRecordingAsync(device, ct, diskId, source);
                return new CameraRecordingStatus(camera.Id, diskId, oldestRecordingTime, false);
            }
            catch (VapixException)
            {
                // Only VapixException is caught here. It is turned into an entry with no oldest
                // time and the error flag set, so one failing camera still leaves the others in
                // the list.
                return new CameraRecordingStatus(camera.Id, diskId, null, hasStorageError: true);
            }
        }
    }
}
