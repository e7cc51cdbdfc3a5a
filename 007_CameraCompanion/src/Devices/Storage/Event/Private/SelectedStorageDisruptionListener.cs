/*
 * Reacts to storage disruption notifications from a device by updating cached recording and disk
 * state and revalidating the configuration of affected cameras. Start subscribes to the notifier
 * and Dispose ends that subscription. Each handler first updates the recording status cache, and
 * refreshes the disk cache only when storage is back to Ok. It then revalidates only cameras whose
 * selected disk is the disrupted one and whose status is configurable, sending storage telemetry
 * first for those already in error. A disk exception instead revalidates every camera of the
 * device with the flag set to true.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Disks;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Common.Delay;
using CameraCompanion.Configuration.Validators;
using CameraCompanion.Devices.Storage.Disks;
using CameraCompanion.Metadata.StorageDisruptionEvent;
using CameraCompanion.Recordings.Cache;
using CameraCompanion.Telemetry;

namespace CameraCompanion.Devices.Storage.Event.Private
{
    [SingleInstance]
    internal class SelectedStorageDisruptionListener : IAutoStartedPlugin, IDisposable
    {
        private static readonly TimeSpan OneSecond = TimeSpan.FromSeconds(1);

        private readonly ICameraService cameraService;
        private readonly ISelectedDiskService selectedDiskService;
        private readonly ISelectedStorageService selectedStorageService;
        private readonly IStorageDisruptionChangedNotifier storageDisruptionChangedNotifier;
        private readonly IValidatorService validatorService;
        private readonly IDelayService delayService;
        private readonly IDeviceRecordingStatusCache deviceRecordingStatusCache;
        private readonly IDiskCache diskCache;
        private readonly IConfigurationStatusService configurationStatusService;
        private readonly ISiteInformationTracker siteInformationTracker;
        private IDisposable subscription;

        public SelectedStorageDisruptionListener(ICameraService cameraService,
                                                ISelectedDiskService selectedDiskService,
                                                ISelectedStorageService selectedStorageService,
                                                IStorageDisruptionChangedNotifier storageDisruptionChangedNotifier,
                                                IValidatorService validatorService,
                                                IDelayService delayService,
                                                IDeviceRecordingStatusCache deviceRecordingStatusCache,
                                                IDiskCache diskCache,
                                                IConfigurationStatusService configurationStatusService,
                                                ISiteInformationTracker siteInformationTracker)
        {
            this.cameraService = cameraService;
            this.selectedDiskService = selectedDiskService;
            this.selectedStorageService = selectedStorageService;
            this.storageDisruptionChangedNotifier = storageDisruptionChangedNotifier;
            this.validatorService = validatorService;
            this.delayService = delayService;
            this.deviceRecordingStatusCache = deviceRecordingStatusCache;
            this.diskCache = diskCache;
            this.configurationStatusService = configurationStatusService;
            this.siteInformationTracker = siteInformationTracker;
        }

        public void Start()
        {
            // Each event starts a handler without waiting for the previous one, so handlers for
            // the same device can run at the same time.
            subscription = storageDisruptionChangedNotifier.StorageDisruptionEventChanged.Subscribe(e => HandleStorageDisruptionChangedAsync(e).FailOnFaulted());
        }

        public void Dispose()
        {
            // The field is null when Start was never called, hence the null-conditional call.
            subscription?.Dispose();
        }

        private async Task HandleStorageDisruptionChangedAsync(StorageDisruptionNotification storageDisruptionNotification)
        {
            var cameras = cameraService.GetCamerasForDevice(storageDisruptionNotification.SerialNumber);
            // A device with no cameras needs no revalidation, so the caches are left untouched as
            // well.
            if (!cameras.Any())
            {
                return;
            }

            try
            {
                await deviceRecordingStatusCache.UpdateAsync(storageDisruptionNotification);
                // The disk cache is refreshed only on recovery to Ok, after a one-second wait, and
                // before the per-camera loop reads the selected disks.
                if (storageDisruptionNotification.StorageState == StorageState.Ok)
                {
                    await delayService.WaitAsync(OneSecond);
                    await diskCache.RefreshAsync(cameras, default);
                }

                foreach (var camera in cameras)
                {
                    var currentDisk = await selectedDiskService.TryGetSelectedDiskAsync(camera);
                    var currentStatus = configurationStatusService.TryGetCurrentStatus(camera.Id);
                    // A missing status counts as not configurable through the null-conditional
                    // compare. Cameras using another disk of the same device are skipped.
                    if (currentDisk is { }
                        && currentDisk.Id == storageDisruptionNotification.DiskId
                        && currentStatus?.IsConfigurable == true)
                    {
                        // Storage telemetry is sent only for cameras already in error, and it is
                        // sent before the validation call.
                        if (currentStatus.HasError)
                        {
                            await TrackStorageErrorAsync(camera);
                        }

                        await validatorService.ValidateConfigurationAsync(camera.SerialNumber, camera.Id, false);
                    }
                }
            }
            catch (DeviceDiskException)
            {
                // A disk exception from any step, including the cache update, revalidates every
                // camera of the device with the flag true and without the disk filter. Cameras
                // already validated in the loop are validated again.
                foreach (var camera in cameras)
                {
                    await validatorService.ValidateConfigurationAsync(camera.SerialNumber, camera.Id, true);
                }
            }
            catch (VapixException e)
            {
                // Vapix failures are only logged, while any other exception escapes the handler
                // task.
                var serialNumber = storageDisruptionNotification.SerialNumber;
                Log.Warn($"Unable to validate configuration on storage disruption for {serialNumber}. {e}.");
            }
        }

        private async Task TrackStorageErrorAsync(Camera camera)
        {
            // When no storage is selected, no telemetry is sent.
            var storage = await selectedStorageService.GetSelectedStorageAsync(camera.Id);
            if (storage is { })
            {
                var trackData = TrackDataExtensions.AddStorageStatus(global::Common.Telemetry.TrackData.Create(), storage);
                await siteInformationTracker.TrackStorageErrorInformationAsync(camera, trackData);
            }
        }
    }
}
