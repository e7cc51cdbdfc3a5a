/*
 * Shows a summary of the recording settings for the selected camera: whether recording is on, the
 * stream profile description and the active schedules. Subclasses supply the title and choose
 * which recording configuration applies. A camera selection change drops the previous camera's
 * state and subscribes to that camera's configuration status notifications. A status of Ok
 * triggers an async load of the selected storage and the recording info list. The load runs under
 * a lock and is kept only if the same camera is still selected. Every change ends by raising
 * change notifications for all properties.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration;
using CameraCompanion.Configuration.ConfigurationTasks;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.Info;
using Telvonex.Core.Contracts;
using Telvonex.Core.Diagnostics;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CameraCompanion.Properties;

namespace CameraCompanion.Recordings.Private.DetailsPane
{
    internal abstract class RecordingSettingsControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Serializes the storage and recording info loads, so loads from overlapping Ok
        /// notifications never run at the same time.
        /// </summary>
        private readonly AsyncLock asyncLock = new AsyncLock();
        private readonly Func<Camera, ICommand> openProfileDialogCommandProvider;
        private readonly ICameraService cameraService;
        private readonly IProfileDescriptionBuilder profileDescriptionBuilder;
        private readonly IConfigurationStatusService configurationStatusService;
        private readonly IRecordingInfoService recordingInfoService;
        private readonly ISelectedStorageService selectedStorageService;
        private ConfigurationStatus configurationStatus;
        private ValidRecordingInfo cameraRecordingInfo;
        private IStorage selectedStorage;
        private IDisposable configurationStatusSubscription;
        /// <summary>
        /// The camera selected most recently, compared against each async load's camera id so that
        /// results for a camera no longer selected are discarded.
        /// </summary>
        private CameraId selectedCameraId;

        protected RecordingSettingsControlViewModel(
            Func<Camera, ICommand> openProfileDialogCommandProvider,
            Configuration.ICameraSelectionService cameraSelectionService,
            ICameraService cameraService,
            IProfileDescriptionBuilder profileDescriptionBuilder,
            IConfigurationStatusService configurationStatusService,
            IRecordingInfoService recordingInfoService,
            ISelectedStorageService selectedStorageService)
        {
            Parameter.RequiresNotNull(openProfileDialogCommandProvider);

            this.cameraService = cameraService;
            this.configurationStatusService = configurationStatusService;
            this.recordingInfoService = recordingInfoService;
            this.selectedStorageService = selectedStorageService;
            this.openProfileDialogCommandProvider = openProfileDialogCommandProvider;
            this.profileDescriptionBuilder = profileDescriptionBuilder;
            // Every selection change goes through RegisterConfigurationObserver, the only place
            // that sets up the status subscription.
            cameraSelectionService.SelectedCameraChanged.Subscribe(RegisterConfigurationObserver);
        }

        public abstract string Title { get; }

        /// <summary>
        /// Loading disables the control. Any other status, and the initial default value, leave it
        /// enabled.
        /// </summary>
        public bool IsEnabled => configurationStatus != ConfigurationStatus.Loading;

        public Visibility Visibility
        {
            get
            {
                // The && operators bind tighter than ||, so the three storage checks form one
                // group. The control is collapsed when the storage is not a network share, SD card
                // or stream storage, when it is missing or not OK, or when the configuration
                // status is not Ok.
                if (selectedStorage?.StorageStatus != StorageStatus.NetworkShare &&
                    selectedStorage?.StorageStatus != StorageStatus.SDCard &&
                    selectedStorage?.StorageStatus != StorageStatus.StreamStorage ||
                    selectedStorage?.IsOk != true ||
                    configurationStatus != ConfigurationStatus.Ok)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public ICommand OpenProfileDialogCommand { get; private set; }

        public bool IsRecordingEnabled
        {
            get
            {
                // Reads the field once, because the async handler can replace it between the null
                // check and the query.
                var recordingInfo = cameraRecordingInfo;
                if (recordingInfo == null)
                {
                    return false;
                }

                // True when at least one action rule is enabled. An empty rule list gives false.
                return recordingInfo.DeviceActionRules.ActionRules.Any(d => d.IsEnabled);
            }
        }

        public string ProfileDescription => profileDescriptionBuilder.GetProfileDescription(
            cameraRecordingInfo?.StreamProfile);

        public string CurrentSchedules => GetActiveSchedules(cameraRecordingInfo);

        protected abstract ValidRecordingInfo TryGetRecordConfiguration(
            IImmutableList<IRecordingInfo> recordingInfoList);

        private void RegisterConfigurationObserver(CameraId newCameraId)
        {
            // Stops notifications for the previously selected camera before its state is cleared.
            configurationStatusSubscription?.Dispose();
            selectedCameraId = newCameraId;

            // Clears the previous camera's command, storage and recording info, so none of them
            // are shown for the new selection. If the camera is not found, they stay null and no
            // subscription is made.
            OpenProfileDialogCommand = null;
            selectedStorage = null;
            cameraRecordingInfo = null;

            var selectedCamera = cameraService.TryGetCamera(newCameraId);
            if (selectedCamera != null)
            {
                OpenProfileDialogCommand = openProfileDialogCommandProvider(selectedCamera);
                configurationStatusSubscription =
                    configurationStatusService.CameraConfigurationStatusChanged
                        .Where(n => n.CameraId == selectedCamera.Id)
                        .Subscribe(
                            n => HandleConfigurationStatusChangedAsync(n).FailOnFaulted());
            }

            NotifyAllPropertiesChanged();
        }

        private async Task HandleConfigurationStatusChangedAsync(CameraConfigurationStatusNotification notification)
        {
            // Set before any await, so IsEnabled and Visibility follow the new status at once. For
            // a status other than Ok, the old storage and recording info are kept, but Visibility
            // collapses anyway.
            configurationStatus = notification.Status;

            if (notification.Status == ConfigurationStatus.Ok)
            {
                // Store camera id in this variable to ensure we always use the same id if camera is unselected 
                // and then reselected by the time that the task is completed.
                var cameraId = notification.CameraId;
                using (await asyncLock.LockAsync())
                {
                    var storage = await selectedStorageService.GetSelectedStorageAsync(cameraId);
                    var recordingInfoList = await recordingInfoService.GetRecordingInfoListAsync(cameraId);
                    // Drops the results when another camera was selected while the loads were
                    // awaited.
                    if (cameraId == selectedCameraId)
                    {
                        selectedStorage = storage;
                        cameraRecordingInfo = TryGetRecordConfiguration(recordingInfoList);
                    }
                }
            }
            // Runs for every status, so the status change alone is enough to update the bindings.
            NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// Null info or null schedules give an empty string. An empty schedule list gives the
        /// always-on text. Otherwise the names are joined, e.g. "Weekdays" and "Night" become
        /// "Weekdays, Night", and a single name is returned unchanged.
        /// </summary>
        private static string GetActiveSchedules(ValidRecordingInfo cameraRecordingInfo)
        {
            if (cameraRecordingInfo?.ActiveSchedules == null)
            {
                return string.Empty;
            }
            var weeklySchedules = cameraRecordingInfo.ActiveSchedules
                .Select(weeklySchedule => weeklySchedule.Name)
                .ToImmutableArray();

            if (!weeklySchedules.IsEmpty())
            {
                return weeklySchedules.Aggregate((first, second) => first + ", " + second);
            }

            return Resources.RecordingSettingsSchedules_AlwaysOn;
        }
    }
}
