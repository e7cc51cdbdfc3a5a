/*
 * Opens the storage settings dialog for one camera and keeps the command's enabled state in step
 * with the configuration status of every camera on the same device. The constructor subscribes to
 * add and remove notifications for the camera's device and to status changes for each of the
 * device's cameras. Each notification is sent to the UI thread, where it updates a locked set of
 * camera ids that block opening. CanExecute is false while that set has any entry. Executing
 * refreshes caches, fetches storage configurations behind a progress dialog and shows the dialog,
 * while known configuration failures start a reconfiguration of the camera instead.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;

using CameraCompanion.Cameras;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Common.UI.Progress;
using CameraCompanion.Configuration.Caching;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Refresh;
using CameraCompanion.Devices.Storage.Private.Configuration;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;

using Common;
using Common.Commands;

namespace CameraCompanion.Devices.Storage.Private {
    internal class OpenStorageDialogCommand : AsyncCommandBase, IOpenStorageDialogCommand {
        private readonly IProgressService progressService;
        private readonly IViewService viewService;
        private readonly IStorageConfigurationRetriever storageConfigurationRetriever;
        private readonly IConfigurationStatusService configurationStatusService;
        private readonly ICommandManagerService commandManagerService;
        private readonly ISessionDeviceNotifier sessionDeviceNotifier;
        private readonly ICacheRefreshService cacheRefreshService;
        private readonly ICameraService cameraService;
        private readonly IRefreshCameraOperation refreshCameraOperation;
        private readonly IConfigurationService configurationService;
        private readonly ISelectedStorageService selectedStorageService;
        private readonly IDispatcherService dispatcherService;
        private readonly Func<Camera, IImmutableDictionary<StorageConfiguration, IImmutableList<Camera>>, IStorageDialogViewModel> storageDialogViewModelProvider;
        private readonly CameraId cameraId;

        /// <summary>
        /// Stays null when the camera was already gone at construction, which is why Dispose uses a
        /// null-conditional call.
        /// </summary>
        private IDisposable cameraChangedSubscription;
        /// <summary>
        /// Holds at most one status subscription per camera id; entries are added by
        /// SubscribeToCameraStatusNotifications and removed and disposed by RemoveCameras or
        /// Dispose.
        /// </summary>
        private readonly ConcurrentDictionary<CameraId, IDisposable> configurationStatusSubscriptions = new ConcurrentDictionary<CameraId, IDisposable>();

        /// <summary>
        /// Ids whose latest status notification blocks the dialog; every read and write of this set
        /// takes syncHashSet.
        /// </summary>
        private readonly HashSet<CameraId> camerasThatShouldPreventOpeningStorageDialog = new HashSet<CameraId>();
        private readonly object syncHashSet = new object();

        public override string TrackName { get; } = "Open storage dialog command";

        public OpenStorageDialogCommand(
            CameraId cameraId,
            IProgressService progressService,
            IViewService viewService,
            IStorageConfigurationRetriever storageConfigurationRetriever,
            IConfigurationStatusService configurationStatusService,
            ICommandManagerService commandManagerService,
            ISessionDeviceNotifier sessionDeviceNotifier,
            ICacheRefreshService cacheRefreshService,
            ICameraService cameraService,
            IRefreshCameraOperation refreshCameraOperation,
            IConfigurationService configurationService,
            Func<Camera, IImmutableDictionary<StorageConfiguration, IImmutableList<Camera>>, IStorageDialogViewModel> storageDialogProvider,
            ISelectedStorageService selectedStorageService,
            IDispatcherService dispatcherService) {
            this.cameraId = cameraId;
            this.progressService = progressService;
            this.viewService = viewService;
            this.storageConfigurationRetriever = storageConfigurationRetriever;
            this.configurationStatusService = configurationStatusService;
            this.sessionDeviceNotifier = sessionDeviceNotifier;
            this.cacheRefreshService = cacheRefreshService;
            this.cameraService = cameraService;
            this.commandManagerService = commandManagerService;
            this.storageDialogViewModelProvider = storageDialogProvider;
            this.selectedStorageService = selectedStorageService;
            this.dispatcherService = dispatcherService;
            this.refreshCameraOperation = refreshCameraOperation;
            this.configurationService = configurationService;

            // Both subscriptions run last, after every field they use (cameraService,
            // dispatcherService, notifiers) has been assigned.
            SubscribeToCameraCollectionChangedNotifications();
            SubscribeToDeviceCamerasStatusNotifications();
        }

        public override bool CanExecute(object parameter = null) {
            lock (syncHashSet) {
                // A single blocking camera disables the command, and an empty set enables it.
                return !camerasThatShouldPreventOpeningStorageDialog.Any();
            }
        }

        public override async Task ExecuteAsync(object parameter = null) {
            Log.Info("ControlEvent - Opening storage dialog.");

            // The camera may have been removed since construction; in that case the command
            // silently does nothing.
            var selectedCamera = cameraService.TryGetCamera(cameraId);

            if (selectedCamera == null) {
                return;
            }

            try {
                var viewModel = await CreateStorageDialogViewModelAsync(selectedCamera);

                viewService.ShowDialog<StorageDialog>(viewModel);
            } catch (Exception ex) when (ex.IsNotFatal() && IsCameraPassiveExceptions(ex)) {
                Log.Warn($"Failed to retrieve storage configurations for camera {selectedCamera}, Error {ex}.");
                // The reconfiguration is started without being awaited, so the command finishes at
                // once and a later failure is left to FailOnFaulted.
                configurationService.ConfigureCameraAsync(selectedCamera, Actions.DoNothing, refreshCameraOperation).FailOnFaulted();
            }

            // Local functions
            bool IsCameraPassiveExceptions(Exception exception) {
                return exception is StorageConfigurationException
                    || exception is Telvonex.Vapix.VapixException
                    || exception is Disks.DeviceDiskException
                    || exception is Recordings.ActionRules.RepairableConfigurationException;
            }
        }

        public void Dispose() {
            cameraChangedSubscription?.Dispose();

            foreach (var subscription in configurationStatusSubscriptions.Values) {
                subscription.Dispose();
            }
        }

        /// <summary>
        /// The retrieval task is started before the progress dialog is shown, and the dialog is
        /// handed that running task; its result goes, together with the camera, to the view-model
        /// factory.
        /// </summary>
        private async Task<IStorageDialogViewModel> CreateStorageDialogViewModelAsync(Camera selectedCamera) {
            var getStorageConfigurationsTask = GetConfigurationsAsync(selectedCamera);

            var storageConfigurations = await progressService.ShowProgressDialogAsync(
                getStorageConfigurationsTask,
                Properties.Resources.StorageSettings_ProgressTitle,
                Properties.Resources.StorageSettings_Progress,
                Properties.Resources.StorageSettings_CouldNotGetCameraConfiguration);

            return storageDialogViewModelProvider(selectedCamera, storageConfigurations);
        }

        private async Task<IImmutableDictionary<StorageConfiguration, IImmutableList<Camera>>> GetConfigurationsAsync(Camera camera) {
            var recordingCameraStorageTask = selectedStorageService.GetSelectedStorageAsync(camera.Id);

            // The selected storage must be awaited first because only StreamStorage carries an
            // NvrSerial; for any other storage or for null the recorder refresh is an already
            // completed task.
            Task nvrStorageRefreshTask = (await recordingCameraStorageTask) is StreamStorage streamStorage
                ? cacheRefreshService.RefreshCachesAsync(streamStorage.NvrSerial) 
                : Task.CompletedTask;

            var cameraRefreshTask = cacheRefreshService.RefreshCachesAsync(camera.SerialNumber);

            // Both cache refreshes run at the same time and must finish before the configurations
            // are read.
            await Task.WhenAll(cameraRefreshTask, nvrStorageRefreshTask);

            return await storageConfigurationRetriever.GetStorageConfigurationsAsync(camera);
        }

        private void SubscribeToCameraCollectionChangedNotifications() {
            // A missing camera yields SerialNumber.Empty, so no device subscription is made and
            // the command reacts only to status changes.
            var serialnumber = cameraService.TryGetCamera(cameraId)?.SerialNumber ?? SerialNumber.Empty;

            if (serialnumber.IsEmpty) {
                Log.Debug($"Camera with id {cameraId} has been removed.");
                return;
            }

            // Notifications are filtered to this camera's serial number, and the handling is
            // queued on the UI thread rather than run on the notifier's thread.
            cameraChangedSubscription = sessionDeviceNotifier.SessionDeviceChanged.Where(n => n.SerialNumber == serialnumber)
                .WhereCameras().Subscribe(notification => {
                    dispatcherService.BeginDispatchOnUIThread(() => AddOrRemoveCameras(notification.SessionDeviceNotification, notification.Cameras));
                });
        }

        /// <summary>
        /// Notification types other than added and removing are ignored.
        /// </summary>
        private void AddOrRemoveCameras(SessionDeviceNotification notification, IEnumerable<Camera> cameras) {
            switch (notification) {
                case SessionDeviceAddedNotification _:
                    SubscribeToCameraStatusNotifications(cameras);
                    break;
                case SessionDeviceRemovingNotification _:
                    RemoveCameras(cameras);
                    break;
            }
        }

        /// <summary>
        /// Drops each camera's blocking entry and disposes its status subscription; a camera with
        /// no subscription is skipped without error.
        /// </summary>
        private void RemoveCameras(IEnumerable<Camera> camerasToRemove) {
            lock(syncHashSet) {
                foreach (var camera in camerasToRemove) {
                    camerasThatShouldPreventOpeningStorageDialog.Remove(camera.Id);

                    if (!configurationStatusSubscriptions.TryRemove(camera.Id, out var subscription)) {
                        continue;
                    }

                    subscription.Dispose();
                }
            }

            // Called after the lock is released so that the UI re-queries CanExecute with the
            // updated set.
            commandManagerService.InvalidateRequerySuggested();
        }

        private void SubscribeToDeviceCamerasStatusNotifications() {
            // Returns the cameras on the same device as cameraId, which is why a sibling camera's
            // status can block this dialog.
            var camerasFromCameraId = cameraService.GetCamerasForDevice(cameraId);

            SubscribeToCameraStatusNotifications(camerasFromCameraId);
        }

        private void SubscribeToCameraStatusNotifications(IEnumerable<Camera> camerasToSubscribe) {
            foreach (var newCamera in camerasToSubscribe) {
                var subscription = configurationStatusService.CameraConfigurationStatusChanged
                    .Where(n => n.CameraId == newCamera.Id)
                    .Subscribe(n => {
                        dispatcherService.BeginDispatchOnUIThread(() => HandleStatusChanged(n));
                    });

                // A camera that is already tracked, for example when an added notification repeats
                // a known camera, keeps its old subscription and the new one is disposed.
                if (!configurationStatusSubscriptions.TryAdd(newCamera.Id, subscription)) {
                    subscription.Dispose();
                }
            }
        }

        /// <summary>
        /// The dialog's own camera blocks when it is not configurable, and any other camera on the
        /// device blocks while its status is not complete. For example, if sibling B reports
        /// IsComplete false, B is added and CanExecute becomes false, and when B later reports
        /// IsComplete true it is removed and the command is enabled again. IsComplete of the dialog
        /// camera and IsConfigurable of the siblings are not consulted.
        /// </summary>
        private void HandleStatusChanged(CameraConfigurationStatusNotification statusNotification) {
            var updatedCameraId = statusNotification.CameraId;

            var isDialogCamera = updatedCameraId == cameraId;
            var isDialogCameraNotConfigurable = isDialogCamera && !statusNotification.IsConfigurable;

            var isNotDialogCamera = !isDialogCamera;
            var isRecordingDevice = isNotDialogCamera && !statusNotification.IsComplete;

            lock(syncHashSet) {
                if (isDialogCameraNotConfigurable || isRecordingDevice) {
                    camerasThatShouldPreventOpeningStorageDialog.Add(updatedCameraId);
                } else {
                    camerasThatShouldPreventOpeningStorageDialog.Remove(updatedCameraId);
                }
            }

            commandManagerService.InvalidateRequerySuggested();
        }
    }
}
