/*
 * Keeps a camera's snapshot image and a CameraImage choice in step with three streams: reload
 * requests, configuration status changes for this camera, and device status changes. A
 * configuration change first records the notification, then fetches or clears the snapshot, then
 * recomputes CameraImage. A device status change only updates DeviceStatus and recomputes
 * CameraImage. A reload request forces a fresh fetch. All three subscriptions are disposed when
 * the camera is removed, and DeviceStatus starts from the device's current status when the device
 * is known.
 */
using System;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Media;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.Vapix;
using CameraCompanion.Cameras.CollectionChanges;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration.ConfigurationTasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Status;
using Common.Mediating;

namespace CameraCompanion.Cameras.CameraSnapshot.Private
{
    internal class CameraSnapshotViewModel : ViewModelBase, ICameraSnapshotViewModel
    {
        private readonly ISnapshotService snapshotService;
        private readonly ICameraService cameraService;
        private readonly CameraId cameraId;

        public CameraSnapshotViewModel(
            CameraId cameraId,
            ISnapshotService snapshotService,
            IConfigurationStatusService configurationStatusService,
            ICameraService cameraService,
            IMediator mediator,
            IDisposer disposer,
            IDeviceStatusService deviceStatusService)
        {
            this.cameraId = cameraId;
            this.snapshotService = snapshotService;
            this.cameraService = cameraService;

            // Reload requests arrive for every device; HandleReloadRequest acts only on those
            // whose device equals this camera's device.
            var reloadSubscription =
                mediator
                    .DataObservable<ReloadSnapshot>()
                    .Subscribe(HandleReloadRequest);

            var configurationToken =
                configurationStatusService
                    .CameraConfigurationStatusChanged
                    .Where(n => n.CameraId == cameraId)
                    .Subscribe(
                        notification =>
                        {
                            // Subscribe takes a synchronous callback, so the async handler's task
                            // is passed to FailOnFaulted instead of being awaited.
                            HandleConfigurationStatusChangedAsync(notification).FailOnFaulted();
                        });

            // This stream is not filtered here; HandleStatusChanged compares each notification's
            // serial number with the camera looked up at that moment.
            var statusSubscription =
                deviceStatusService.StatusChanged
                    .Subscribe(HandleStatusChanged);

            disposer.DisposeWhenCameraIsRemoved(reloadSubscription, cameraId);
            disposer.DisposeWhenCameraIsRemoved(configurationToken, cameraId);
            disposer.DisposeWhenCameraIsRemoved(statusSubscription, cameraId);

            // If the device is not found, DeviceStatus keeps its default until the first matching
            // status change.
            if (cameraService.TryGetDevice(cameraId, out var device))
            {
                DeviceStatus = deviceStatusService.GetStatus(device.SerialNumber);
            }
        }

        public ImageSource Snapshot
        {
            get => Get<ImageSource>();
            private set => Set(value);
        }        
        
        public CameraConfigurationStatusNotification ConfigurationStatusNotification
        {
            get => Get<CameraConfigurationStatusNotification>();
            private set => Set(value);
        }

        public DeviceStatus DeviceStatus
        {
            get => Get<DeviceStatus>();
            private set => Set(value);
        }

        public CameraImage CameraImage
        {
            get => Get<CameraImage>();
            private set => Set(value);
        }

        private async Task HandleConfigurationStatusChangedAsync(CameraConfigurationStatusNotification notification)
        {
            Log.Info("Configuration status changed: {0}", notification);
            ConfigurationStatusNotification = notification;

            // The snapshot is updated before CameraImage is computed, because GetCameraImage reads
            // Snapshot.
            await UpdateSnapshotAsync(false);
            
            CameraImage = GetCameraImage();
        }

        private void HandleStatusChanged(DeviceStatusChangedNotification notification)
        {
            if (cameraService.TryGetCamera(cameraId, out var camera) &&
                camera.SerialNumber == notification.SerialNumber)
            {
                DeviceStatus = notification.Status;
                CameraImage = GetCameraImage();
            }
        }

        /// <summary>
        /// Checks run in priority order: no contact wins, then a shown snapshot, then an error,
        /// else the placeholder. For example, status Error with a snapshot still held gives
        /// Snapshot only when the notification's Error is RecordedVideoProviderError, and gives
        /// Error otherwise.
        /// </summary>
        private CameraImage GetCameraImage()
        {
            if (DeviceStatus == DeviceStatus.NoContact)
            {
                return CameraImage.NoContact;
            }

            // Snapshot is only assigned after a notification that is configurable or has
            // RecordedVideoProviderError, and the notification is never reset to null, so a
            // non-null Snapshot means ShowSnapshot gets a non-null notification.
            if (Snapshot != null && ShowSnapshot(ConfigurationStatusNotification))
            {
                return CameraImage.Snapshot;
            }

            if (ConfigurationStatusNotification?.Status == ConfigurationStatus.Error)
            {
                return CameraImage.Error;
            }

            return CameraImage.Placeholder;
        }

        private async Task UpdateSnapshotAsync(bool forceSnapshot)
        {
            Log.Info($"Updating snapshot for {cameraId}, with status {ConfigurationStatusNotification}");

            // With no notification yet, both conditions are false and the else branch clears
            // Snapshot.
            if (ConfigurationStatusNotification?.IsConfigurable == true ||
                ConfigurationStatusNotification?.Error is ErrorStatus.RecordedVideoProviderError)
            {
                Log.Info($"Fetch snapshot from camera {cameraId}");
                if (cameraService.TryGetCamera(cameraId, out var camera))
                {
                    var bitmap = await snapshotService.TryGetSnapshotAsBitmapAsync(
                        camera,
                        cancellationToken: default,
                        forceSnapshot: forceSnapshot);

                    // A fetch that returns null keeps the previous snapshot rather than blanking
                    // it.
                    if (bitmap != null)
                    {
                        Snapshot = bitmap;
                    }
                }
            }
            else if (ConfigurationStatusNotification?.Status != ConfigurationStatus.Loading)
            {
                Snapshot = null;
            }
        }

        private void HandleReloadRequest(ReloadSnapshot mediatorData)
        {
            // Only this path passes forceSnapshot true; configuration changes pass false.
            if (cameraService.TryGetDevice(cameraId, out var device) && mediatorData.Device.Equals(device))
            {
                UpdateSnapshotAsync(true).FailOnFaulted();
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this means Ok, or Loading, or ConfigurationError
        /// while still configurable, or a RecordedVideoProviderError.
        /// </summary>
        private static bool ShowSnapshot(CameraConfigurationStatusNotification notification)
        {
            return notification.Status == ConfigurationStatus.Ok ||
                   notification.Status == ConfigurationStatus.Loading ||
                   notification.Status == ConfigurationStatus.ConfigurationError
                   && notification.IsConfigurable ||
                   notification.Error is ErrorStatus.RecordedVideoProviderError;
        }
    }
}
