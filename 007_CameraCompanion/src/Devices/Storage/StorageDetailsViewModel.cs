/*
 * Feeds the storage details panel for the currently selected camera. While the view is loaded, it
 * listens to camera selection changes and device name changes. Each new selection clears the
 * previous camera's data, creates a storage dialog command for that camera and subscribes to that
 * camera's configuration status. Notifications that are Ok or report a storage error trigger a
 * lookup of the selected storage, which fills in type, name, oldest recording and retention text
 * under an async lock. Name changes apply only when their serial number matches the storage last
 * looked up.
 */
using System;
using System.Globalization;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration;
using CameraCompanion.Configuration.Caching.Nvr;
using CameraCompanion.Configuration.ConfigurationTasks;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.Storage.NetworkStorage;
using CameraCompanion.Devices.Storage.Service;
using CameraCompanion.Properties;
using CameraCompanion.Recordings.Cache;

namespace CameraCompanion.Devices.Storage
{
    [SingleInstance]
    class StorageDetailsViewModel : ViewModelBase, IStorageDetailsViewModel
    {
        private readonly Func<CameraId, IOpenStorageDialogCommand> commandProvider;
        private readonly ICameraSelectionService cameraSelectionService;
        private readonly ISelectedStorageService selectedStorageService;
        private readonly IDeviceRecordingStatusCache oldestRecordingCache;
        private readonly INvrRecordingStatusCache nvrRecordingStatusCache;
        private readonly INameService nameService;
        /// <summary>
        /// Serializes status handling so that two overlapping notifications cannot interleave their
        /// awaits and mix fields from different storage lookups.
        /// </summary>
        private readonly AsyncLock asyncLock = new AsyncLock();
        private readonly IStorageNameService storageNameService;
        private readonly IConfigurationStatusService configurationStatusService;
        private IDisposable cameraSelectionSubscription;
        private IDisposable nameChangedSubscription;
        private IDisposable configurationsStatusSubscription;
        /// <summary>
        /// Serial number from the most recent storage lookup; HandleDeviceNameChanged compares
        /// incoming notifications against it.
        /// </summary>
        private string storageSerialNumber;

        public StorageDetailsViewModel(Func<CameraId, IOpenStorageDialogCommand> commandProvider, ICameraSelectionService cameraSelectionService,
            IConfigurationStatusService configurationStatusService, 
            ISelectedStorageService selectedStorageService, IDeviceRecordingStatusCache oldestRecordingCache,
            INvrRecordingStatusCache nvrRecordingStatusCache, INameService nameService, IStorageNameService storageNameService)
        {
            this.commandProvider = commandProvider;
            this.cameraSelectionService = cameraSelectionService;
            this.selectedStorageService = selectedStorageService;
            this.oldestRecordingCache = oldestRecordingCache;
            this.nvrRecordingStatusCache = nvrRecordingStatusCache;
            this.nameService = nameService;
            this.storageNameService = storageNameService;
            this.configurationStatusService = configurationStatusService;
        }

        public IOpenStorageDialogCommand OpenStorageDialogCommand
        {
            get => Get<IOpenStorageDialogCommand>();
            private set => Set(value);
        }

        public string CleanupMaxDaysText
        {
            get => Get<string>();
            private set => Set(value);
        }

        public DateTime? OldestRecording
        {
            get => Get<DateTime?>();
            private set => Set(value);
        }

        public string StorageName
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string StorageType
        {
            get => Get<string>();
            private set => Set(value);
        }

        public bool HasStorage
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public CameraConfigurationStatusNotification ConfigurationStatusNotification
        {
            get => Get<CameraConfigurationStatusNotification>();
            private set => Set(value);
        }

        /// <summary>
        /// OnUnloaded disposes both subscriptions created here, so repeated load and unload cycles
        /// do not stack handlers.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            cameraSelectionSubscription = cameraSelectionService.SelectedCameraChanged.Subscribe(HandleCameraSelectionChanged);
            nameChangedSubscription = nameService.DeviceNameObservable.Subscribe(HandleDeviceNameChanged);
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            cameraSelectionSubscription?.Dispose();
            cameraSelectionSubscription = null;
            nameChangedSubscription?.Dispose();
            nameChangedSubscription = null;
            // Also drops the per-camera status subscription and command, so nothing from the last
            // camera stays live while unloaded.
            ResetCameraSpecificInfoAndSubscriptions();
        }

        /// <summary>
        /// Stops status notifications for the current camera, disposes its command and returns
        /// every displayed value to empty, leaving the panel in its no-selection state.
        /// </summary>
        private void ResetCameraSpecificInfoAndSubscriptions()
        {
            configurationsStatusSubscription?.Dispose();
            configurationsStatusSubscription = null;
            OpenStorageDialogCommand?.Dispose();
            OpenStorageDialogCommand = null;
            StorageName = null;
            StorageType = null;
            HasStorage = false;
            OldestRecording = null;
            ConfigurationStatusNotification = null;
            CleanupMaxDaysText = null;
        }

        private void HandleCameraSelectionChanged(CameraId cameraId)
        {
            ResetCameraSpecificInfoAndSubscriptions();
            // CameraId.None means no selection, so the panel stays empty with no command and no
            // status subscription.
            if (cameraId == CameraId.None)
            {
                return;
            }

            OpenStorageDialogCommand = commandProvider(cameraId);
            // Only notifications for this camera pass the filter; the handler's task goes to
            // FailOnFaulted instead of being awaited, so the synchronous Subscribe callback
            // returns at once.
            configurationsStatusSubscription = configurationStatusService.CameraConfigurationStatusChanged
                .Where(n => n.CameraId == cameraId)
                .Subscribe(n => HandleConfigurationStatusChangedAsync(n).FailOnFaulted());
        }
        
        private async Task HandleConfigurationStatusChangedAsync(CameraConfigurationStatusNotification notification)
        {
            // The notification is stored for every status, but storage details are refreshed only
            // for Ok or a storage error; other errors leave the details that were last shown.
            ConfigurationStatusNotification = notification;
            if (notification.Status == ConfigurationStatus.Ok || notification.Error is CameraCompanion.Cameras.ErrorStatus.StorageError)
            {
                // With CancellationToken.None a waiting handler never gives up, so each queued
                // notification eventually runs its lookup in turn.
                using (await asyncLock.LockAsync(CancellationToken.None))
                {
                    var cameraId = notification.CameraId;
                    var selectedStorage = await selectedStorageService.GetSelectedStorageAsync(cameraId);
                    StorageType = storageNameService.GetResourceTextForStorageType(selectedStorage);
                    storageSerialNumber = storageNameService.TryGetStorageSerialNumber(selectedStorage);
                    StorageName = storageNameService.TryGetName(selectedStorage);
                    // When no storage is selected, HasStorage is false and the two helpers below
                    // both return null, clearing the oldest recording and retention text.
                    HasStorage = selectedStorage != null;
                    OldestRecording = await GetOldestRecordingAsync(cameraId, selectedStorage);
                    CleanupMaxDaysText = TryGetCleanupMaxDays(selectedStorage);
                }
            }
        }

        private void HandleDeviceNameChanged(DeviceNameNotification deviceNameNotification)
        {
            // Renames of devices other than the looked-up storage are ignored.
            if (deviceNameNotification.SerialNumber == storageSerialNumber)
            {
                StorageName = deviceNameNotification.Name;
            }
        }
        
        /// <summary>
        /// A CleanupMaxAge of exactly 7000 is shown with the localized maximum text; any other
        /// value is shown as its number. Either is inserted into the localized keep-for-days
        /// format, so an age of 30 fills the format with "30".
        /// </summary>
        private static string TryGetCleanupMaxDays(IStorage selectedStorage)
        {
            if (selectedStorage == null)
            {
                return null;
            }

            // Invariant culture keeps the digits plain; only the surrounding sentence uses the
            // current culture.
            string cleanupMaxDays =
                selectedStorage.CleanupMaxAge == 7000
                    ? Resources.StorageSettingsViewModel_Maximum
                    : selectedStorage.CleanupMaxAge.ToString(CultureInfo.InvariantCulture);
                
                
            return string.Format(CultureInfo.CurrentCulture, Resources.StorageSettingsViewModel_KeepForDays, cleanupMaxDays);
        }

        /// <summary>
        /// Stream storage reads the oldest recording from the NVR cache, keyed by NVR serial and
        /// camera, and yields null when that cache has no entry. Any other storage uses the device
        /// recording cache for the camera.
        /// </summary>
        private async Task<DateTime?> GetOldestRecordingAsync(CameraId cameraId, IStorage storage)
        {
            if (storage == null)
            {
                return null;
            }

            if (storage is StreamStorage streamStorage)
            {
                return (await nvrRecordingStatusCache.TryGetAsync(streamStorage.NvrSerial, cameraId))?.OldestRecording;
            }
            return await oldestRecordingCache.GetOldestRecordingAsync(cameraId);
        }
    }
}
