/*
 * Keeps, per device serial number, the recording status of each camera on each of the device's
 * disks, and answers queries for one camera's disk status or oldest recording from that cached
 * value. A refresh lists the device's disks and, for every camera and disk pair, asks the
 * recording service for the oldest recording concurrently. It then groups the answers by camera.
 * Frozen disks and failed queries become entries with no recording and a storage error flag.
 * Storage disruption notifications change the cached value in place, and the serial number is then
 * passed to SetRefreshResultAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Disks;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Configuration.Caching;
using CameraCompanion.Configuration.Caching.Manual;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Storage.Disks;
using CameraCompanion.Metadata.StorageDisruptionEvent;
using CameraCompanion.Wrappers.Vapix.Disks;
using Common;

namespace CameraCompanion.Recordings.Cache.Private
{
    [SingleInstance]
    internal class DeviceRecordingStatusCache : ManuallyRefreshedDeviceCachePluginBase<DeviceRecordingStatus>, IDeviceRecordingStatusCache
    {
        private readonly IRecordingService recordingService;
        private readonly IDiskClientWrapper diskClientWrapper;
        private readonly IProductTypeService productTypeService;
        private readonly ICameraService cameraService;

        public DeviceRecordingStatusCache(
            ISimpleTaskCache<SerialNumber> taskCache,
            ICameraService cameraService,
            IRecordingService recordingService,
            IDiskClientWrapper diskClientWrapper,
            IProductTypeService productTypeService)
            : base(taskCache)
        {
            this.recordingService = recordingService;
            this.diskClientWrapper = diskClientWrapper;
            this.productTypeService = productTypeService;
            this.cameraService = cameraService;
        }

        public override RefreshPriority RefreshPriority => RefreshPriority.Normal;

        /// <summary>
        /// Never returns null. An unknown camera, or a cached value with no entry for this camera
        /// and disk, both give a status with no recording and the storage error flag set.
        /// </summary>
        public async Task<CameraRecordingStatus> GetDiskRecordStatusAsync(CameraId cameraId, string diskId)
        {
            Parameter.RequiresNotNullOrWhiteSpace(diskId, nameof(diskId));

            if (this.cameraService.TryGetCamera(cameraId, out var camera))
            {
                var deviceInfo = await this.GetCachedValueAsync(camera.SerialNumber);
                return deviceInfo.TryGetDiskRecordingInfo(cameraId, diskId)
                    ?? new CameraRecordingStatus(cameraId, diskId, null, hasStorageError: true);
            }

            return new CameraRecordingStatus(cameraId, diskId, null, hasStorageError: true);
        }

        /// <summary>
        /// Returns null for an unknown camera. Otherwise the cached value of the camera's device,
        /// looked up by serial number, supplies the oldest recording.
        /// </summary>
        public async Task<DateTime?> GetOldestRecordingAsync(CameraId cameraId)
        {
            if (this.cameraService.TryGetCamera(cameraId, out var camera))
            {
                var deviceInfo = await this.GetCachedValueAsync(camera.SerialNumber);
                return deviceInfo.GetOldestRecording(cameraId);
            }
            return null;
        }

        /// <summary>
        /// Applies the notification to the cached object once for each camera of the notified
        /// device. These per-camera updates all run before the serial number is passed to
        /// SetRefreshResultAsync.
        /// </summary>
        public async Task UpdateAsync(StorageDisruptionNotification storageDisruptionNotification)
        {
            Parameter.RequiresNotNull(storageDisruptionNotification, nameof(storageDisruptionNotification));

            var serialNumber = storageDisruptionNotification.SerialNumber;
            var cameras = this.cameraService.GetCamerasForDevice(serialNumber);

            var deviceInfo = await this.GetCachedValueAsync(serialNumber);

            foreach (var camera in cameras)
            {
                deviceInfo.UpdateDiskRecordingInfo(camera.Id, storageDisruptionNotification);
            }

            await this.SetRefreshResultAsync((string)serialNumber, false);
        }

        /// <summary>
        /// An empty camera map with the flag false, where a successful retrieval sets it true. It
        /// is also returned when a DeviceDiskException occurs.
        /// </summary>
        protected override DeviceRecordingStatus GetDefaultValue(SerialNumber serialNumber) =>
            new DeviceRecordingStatus(new Dictionary<CameraId, List<CameraRecordingStatus>>(), false);

        protected override async Task<DeviceRecordingStatus> RetrieveValueFromDeviceAsync(Device device, CancellationToken ct)
        {
            try
            {
                var productType = this.productTypeService.Get(device.SerialNumber);
                var disks = await this.diskClientWrapper.ListDisksAsync(device, productType, ct);

                // Creates one task per camera and disk pair: with 2 cameras and 3 disks, 6 queries
                // start and Task.WhenAll waits for all of them. A VapixException from a single
                // query is caught inside GetDiskRecordingInfoAsync, so it does not fail the whole
                // set.
                var allOldestRecordingTasks = this.cameraService.GetCamerasForDevice(device)
                    .SelectMany(camera => disks.Select(disk => this.GetDiskRecordingInfoAsync(camera, disk, ct)));

                var cachedValues = await Task.WhenAll(allOldestRecordingTasks);

                // Each camera gets a list with one entry per disk, 3 in the example above. A
                // camera is only present when the device has at least one disk.
                var updatedCachedValues = cachedValues
                    .GroupBy(diskRecordInfo => diskRecordInfo.CameraId)
                    .ToDictionary(g => g.Key, g => g.ToList());

                return new DeviceRecordingStatus(updatedCachedValues, true);
            }
            catch (VapixException e)
            {
                // A failure listing the disks is only logged. Control falls through to the null
                // return below, not to the default value.
                Log.Warn($"Unable to get disks for {device}. {e}.");
            }
            catch (DeviceDiskException)
            {
                Log.Warn($"Unable to get disks for {device} due to storage error. Using default value.");
                return this.GetDefaultValue(device.SerialNumber);
            }

            return null;
        }

        private async Task<CameraRecordingStatus> GetDiskRecordingInfoAsync(Camera camera, Disk disk, CancellationToken ct)
        {
            // A frozen disk is reported as a storage error without asking the recording service.
            if (disk.Status == DiskStatus.freeze)
            {
                return new CameraRecordingStatus(camera.Id, disk.Id, null, true);
            }
            try
            {
                var recording = await this.recordingService.GetOldestRecordingAsync(camera, disk.Id, ct);
                return new CameraRecordingStatus(camera.Id, disk.Id, recording, false);
            }
            catch (NoContactException noContactException) when (IsCameraDatabaseWriteError(noContactException))
            {
                // Reached only when IsCameraDatabaseWriteError accepts the exception. One it
                // rejects is matched against the next catch clause instead.
                Log.Warn($"Storage error because of camera database write error on {camera} for {disk.Id}");
                return new CameraRecordingStatus(camera.Id, disk.Id, null, true);
            }
            catch (VapixException e)
            {
                Log.Info($"Unable to get oldest recordings on {camera} for {disk.Id}. {e.Message}.");
                return new CameraRecordingStatus(camera.Id, disk.Id, null, hasStorageError: true);
            }
        }

        /// <summary>
        /// Matches only one case: an inner WebException of status UnknownError that carries an HTTP
        /// response with status 400 Bad Request.
        /// </summary>
        private static bool IsCameraDatabaseWriteError(NoContactException e) =>
            e.InnerException is WebException webException
                                                         && webException.Response is HttpWebResponse webResponse
                                                         && webException.Status == WebExceptionStatus.UnknownError
                                                         && webResponse.StatusCode == HttpStatusCode.BadRequest;
    }
}
