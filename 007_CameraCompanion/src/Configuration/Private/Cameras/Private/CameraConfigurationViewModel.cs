/*
 * Exposes the settings state of one camera to the view. The constructor builds the child view
 * models and commands for that camera, each keyed by its id, serial number or the camera itself.
 * It then starts a background lookup of the chipset, the device info and the motion detection
 * (VMD) capability. Two reactive subscriptions narrow the device status and configuration status
 * notifications to this camera, and the disposer releases them when the camera is removed. Each
 * time the configuration status becomes Ok, the class checks again whether the continuous and
 * motion recordings both use a high stream profile. That result drives MultipleHighStreamsActive
 * and the performance warning.
 */
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CameraSnapshot;
using CameraCompanion.Cameras.CollectionChanges;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration.ConfigurationTasks;
using CameraCompanion.Configuration.Private.Cameras.Private.DoorStation;
using CameraCompanion.Configuration.Private.Cameras.Private.Recordings;
using CameraCompanion.Configuration.Private.Cameras.Private.Status;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.Name.ViewModel;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Status;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Devices.Storage.SDCard;
using CameraCompanion.Media.Audio.Configuration;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings;
using CameraCompanion.Recordings.Info;
using CameraCompanion.Recordings.MotionDetection;
using CameraCompanion.Recordings.Profiles.Settings;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CameraCompanion.Properties;

namespace CameraCompanion.Configuration.Private.Cameras.Private
{
    internal class CameraConfigurationViewModel : ViewModelBase, ICameraConfigurationViewModel
    {
        private readonly IChipsetService chipsetService;
        private readonly IDefaultStreamProfileService defaultStreamProfileService;
        private readonly IRecordingInfoService recordingInfoService;
        private readonly IViewService viewService;
        /// <summary>
        /// In this class it is only asked HasVmdCapabilitiesAsync, once at startup and again each
        /// time the configuration status becomes Ok.
        /// </summary>
        private readonly IOpenVmdSettingsCommand openVmdSettingsCommand;

        /// <summary>
        /// Written only by HandleConfigurationStatusChanged, so it keeps the base class's stored
        /// default until the first matching notification arrives.
        /// </summary>
        public ConfigurationStatus ConfigurationStatus
        {
            get => Get<ConfigurationStatus>();
            private set => Set(value);
        }

        /// <summary>
        /// Seeded at the end of the constructor and then overwritten by every StatusChanged
        /// notification whose serial number matches this camera.
        /// </summary>
        public DeviceStatus DeviceStatus
        {
            get => Get<DeviceStatus>();
            private set => Set(value);
        }

        public bool IsMultiplePortDevice
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsDoorStation
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsMiniCamera
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// Set by the startup lookup and set again whenever the configuration status turns Ok, so a
        /// capability change is picked up after reconfiguration.
        /// </summary>
        public bool HasConfigurableVmd
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// Reads through Camera, so it only works after the constructor has assigned Camera;
        /// CheckStreamsAsync and the subscriptions rely on it.
        /// </summary>
        public CameraId CameraId => Camera.Id;

        /// <summary>
        /// Raises change notification like its neighbours, so bindings see the later value set by
        /// RetrieveDeviceInformationAsync.
        /// </summary>
        public bool IsChipsetArmV5Tejl
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// True only when both recording toggles are active and both recording modes use a high
        /// profile. For example, with Continuous active on a high profile and Motion inactive,
        /// CheckStreamsAsync sets it to false without querying the recording info.
        /// </summary>
        public bool MultipleHighStreamsActive
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// Backs OpenPerformanceWarningCommand. FormatUI is applied only to the content text, and
        /// the caption resource is passed unchanged.
        /// </summary>
        private void ExecuteOpenPerformanceWarning()
        {
            viewService.ShowMessageBox(
                Resources.CameraSettings_MultipleHighStreams_Content.FormatUI(),
                Resources.CameraSettings_MultipleHighStreams_Caption,
                MessageBoxButton.OK,
                MessageBoxImage.None);
        }

        public CameraConfigurationViewModel(
            Camera camera,
            Func<CameraId, IOpenVideoSettingsDialogCommand> openVideoSettingsDialogCommandProvider,
            Func<CameraId, IOpenDoorStationSettingsDialogCommand> doorStationSettingsDialogCmdProvider,
            Func<CameraId, IFormatSDCardCommand> formatSDCardCommandProvider,
            Func<CameraId, ICameraSnapshotViewModel> cameraSnapshotViewModelProvider,
            Func<Camera, ICameraNameViewModel> cameraNameViewModelProvider,
            Func<StatusViewModelParameters, IStatusViewModel> statusViewModelProvider,
            Func<ToggleRecordingViewModelParameters, IToggleRecordingViewModel> toggleRecordingProvider,
            Func<CameraId, IStorageSettingsViewModel> storageSettingsViewModelProvider,
            Func<Camera, IAudioConfigurationViewModel> audioConfigurationViewModelProvider,
            IDeviceInfoCache deviceInfoCache,
            IDeviceStatusService deviceStatusService,
            IDisposer disposer,
            IChipsetService chipsetService,
            IConfigurationStatusService configurationStatusService,
            IDefaultStreamProfileService defaultStreamProfileService,
            IRecordingInfoService recordingInfoService,
            IViewService viewService,
            IOpenVmdSettingsCommand openVmdSettingsCommand)
        {
            this.chipsetService = chipsetService;
            this.defaultStreamProfileService = defaultStreamProfileService;
            this.recordingInfoService = recordingInfoService;
            this.viewService = viewService;
            this.openVmdSettingsCommand = openVmdSettingsCommand;

            // Camera must be assigned before the provider calls below, because
            // BuildToggleParameter and CameraId both read Camera.Id.
            Camera = camera;
            CameraSnapshotViewModel = cameraSnapshotViewModelProvider.Invoke(camera.Id);
            CameraNameViewModel = cameraNameViewModelProvider.Invoke(camera);

            ContinuousRecordingSettingsViewModel =
                toggleRecordingProvider.Invoke(BuildToggleParameter(RecordingMode.Continuous));
            MotionRecordingSettingsViewModel =
                toggleRecordingProvider.Invoke(BuildToggleParameter(RecordingMode.Motion));

            // The storage settings are built before the status view model, because the status view
            // model receives the storage view model's OpenStorageDialogCommand.
            StorageSettingsViewModel = storageSettingsViewModelProvider.Invoke(camera.Id);
            StatusViewModel =
                statusViewModelProvider.Invoke(
                    new StatusViewModelParameters(Camera.Id, StorageSettingsViewModel.OpenStorageDialogCommand));
            AudioConfigurationViewModel = audioConfigurationViewModelProvider.Invoke(Camera);
            OpenVideoSettingsDialogCommand = openVideoSettingsDialogCommandProvider.Invoke(Camera.Id);
            FormatSDCardCommand = formatSDCardCommandProvider.Invoke(Camera.Id);
            OpenDoorStationSettingsDialogCommand = doorStationSettingsDialogCmdProvider.Invoke(Camera.Id);
            // The lookup is not awaited, so the constructor returns before the chipset, VMD and
            // device-type flags are filled in, and bindings see them change later.
            RetrieveDeviceInformationAsync(deviceInfoCache).FailOnFaulted();

            // Device status notifications carry a serial number, so they are matched on serial
            // number. Configuration notifications below are matched on CameraId instead.
            var statusSubscription =
                deviceStatusService.StatusChanged
                    .Where(n => n.SerialNumber == camera.SerialNumber)
                    .Subscribe(n => DeviceStatus = n.Status);

            var configurationStatusSubscription =
                configurationStatusService.CameraConfigurationStatusChanged
                    .Where(n => n.CameraId == camera.Id)
                    .Subscribe(HandleConfigurationStatusChanged);

            // Ties both subscriptions to the camera's lifetime. Without this, notifications would
            // keep reaching this view model after its camera is gone.
            disposer.DisposeWhenCameraIsRemoved(statusSubscription, camera.Id);
            disposer.DisposeWhenCameraIsRemoved(configurationStatusSubscription, camera.Id);

            // Seeds DeviceStatus so the view shows a value before any StatusChanged notification
            // arrives.
            DeviceStatus = deviceStatusService.GetStatus(camera.SerialNumber);

            OpenPerformanceWarningCommand = new RelayCommand(ExecuteOpenPerformanceWarning);
        }

        /// <summary>
        /// Task.Run moves the awaited calls off the calling thread, so the property setters run
        /// there too. The steps run in order, so if the chipset query throws, none of the later
        /// flags are set.
        /// </summary>
        private Task RetrieveDeviceInformationAsync(IDeviceInfoCache deviceInfoCache)
        {
            return Task.Run(async () =>
            {
                var isChipsetArmV5Tejl = await chipsetService.IsChipsetArmV5TejlAsync(Camera.SerialNumber);
                IsChipsetArmV5Tejl = isChipsetArmV5Tejl;
                var info = await deviceInfoCache.GetDeviceInfoAsync(Camera.SerialNumber);
                var hasConfigurableVmd = await openVmdSettingsCommand.HasVmdCapabilitiesAsync(Camera.SerialNumber);
                HasConfigurableVmd = hasConfigurableVmd;
                IsMultiplePortDevice = info.IsMultiplePortDevice;
                IsDoorStation = info.ProductType == ProductType.DoorStation;
                IsMiniCamera = HardwareSupport.IsMiniCamera(info.HardwareId);
            });
        }

        /// <summary>
        /// Stores every status. Only a transition to Ok starts the stream check and the VMD
        /// refresh, and neither of those tasks is awaited, so they can finish in either order.
        /// </summary>
        private void HandleConfigurationStatusChanged(CameraConfigurationStatusNotification n)
        {
            ConfigurationStatus = n.Status;

            if (ConfigurationStatus == ConfigurationStatus.Ok)
            {
                CheckStreamsAsync().FailOnFaulted();

                Task.Run(async () =>
                {
                    var hasConfigureableVmd =
                        await openVmdSettingsCommand.HasVmdCapabilitiesAsync(Camera.SerialNumber);
                    HasConfigurableVmd = hasConfigureableVmd;
                }).FailOnFaulted();
            }
        }

        /// <summary>
        /// Recording info is only fetched when both toggles report IsActive. Otherwise the warning
        /// flag is cleared at once, which avoids a service call.
        /// </summary>
        private async Task CheckStreamsAsync()
        {
            if (ContinuousRecordingSettingsViewModel.IsActive &&
                MotionRecordingSettingsViewModel.IsActive)
            {
                var recordingInfos = await recordingInfoService.GetRecordingInfoListAsync(CameraId);
                MultipleHighStreamsActive = UsesHighStream(recordingInfos, RecordingMode.Continuous) &&
                                            UsesHighStream(recordingInfos, RecordingMode.Motion);
            }
            else
            {
                MultipleHighStreamsActive = false;
            }
        }

        /// <summary>
        /// Only ValidRecordingInfo entries count, and a mode with no valid entry returns false.
        /// SingleOrDefault throws InvalidOperationException if two valid entries share the mode.
        /// </summary>
        private bool UsesHighStream(IImmutableList<IRecordingInfo> recordingInfos, RecordingMode recordingMode)
        {
            var recordingInfo = recordingInfos
                .OfType<ValidRecordingInfo>()
                .SingleOrDefault(i => i.RecordingMode == recordingMode);

            if (recordingInfo == null)
            {
                return false;
            }

            // A case-sensitive Contains, so the prefix may appear anywhere in the name. With
            // prefix "High", a profile named "Custom High" counts as a high stream.
            return recordingInfo
                .StreamProfile
                .Name
                .Contains(defaultStreamProfileService.DefaultHighProfileNamePrefix);
        }

        /// <summary>
        /// Used only for the two toggle view models, which differ only in recording mode.
        /// </summary>
        private ToggleRecordingViewModelParameters BuildToggleParameter(RecordingMode recordingMode)
        {
            return new ToggleRecordingViewModelParameters(Camera.Id, recordingMode);
        }

        /// <summary>
        /// Assigned last in the constructor. It has no CanExecute, so the warning dialog can open
        /// whether or not MultipleHighStreamsActive is true.
        /// </summary>
        public ICommand OpenPerformanceWarningCommand { get; }

        public Camera Camera { get; }

        public ICameraSnapshotViewModel CameraSnapshotViewModel { get; }

        public ICameraNameViewModel CameraNameViewModel { get; }

        public IStatusViewModel StatusViewModel { get; }

        public IToggleRecordingViewModel ContinuousRecordingSettingsViewModel { get; }

        public IToggleRecordingViewModel MotionRecordingSettingsViewModel { get; }

        public IStorageSettingsViewModel StorageSettingsViewModel { get; }

        public IOpenVideoSettingsDialogCommand OpenVideoSettingsDialogCommand { get; }

        public IFormatSDCardCommand FormatSDCardCommand { get; }

        public IOpenDoorStationSettingsDialogCommand OpenDoorStationSettingsDialogCommand { get; }

        public IAudioConfigurationViewModel AudioConfigurationViewModel { get; }
    }
}
