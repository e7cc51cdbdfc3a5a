/*
 * Backs the live view screen by holding one main video view model for the selected live camera. It
 * rebuilds that view model when the selection, the quality preference or the render tier changes,
 * and after split view closes. OnLoadedAsync wires keyboard, selection, power and render-tier
 * handlers that OnUnloaded removes, so the two must run in pairs. Opening split view from here
 * stops streaming and its telemetry timer first and starts them again once the blocking dialog
 * returns. Joystick buttons step through cameras, and name, audio and configuration streams keep
 * the shown camera details current.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using TelvonexVideoElementLib;
using CameraCompanion.ApplicationStartup.AutoStart;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration.ConfigurationTasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.LiveView.CustomActions;
using CameraCompanion.LiveView.FullScreen;
using CameraCompanion.LiveView.FullScreen.Split;
using CameraCompanion.LiveView.Joystick;
using CameraCompanion.LiveView.Light;
using CameraCompanion.LiveView.MechanicalPtz;
using CameraCompanion.LiveView.Overlay;
using CameraCompanion.Media.Audio.Configuration;
using CameraCompanion.Media.Snapshot;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Media.Video;
using CameraCompanion.Media.ViewModes;
using CameraCompanion.Recordings.Playback;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Settings;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Sites.LogIn;
using CameraCompanion.Telemetry;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Common;
using Common.Events;
using Common.Extensions;
using Common.Help;
using Common.KeyboardManagement;
using Microsoft.Win32;

namespace CameraCompanion.LiveView.Private
{
    [SingleInstance]
    internal class LiveViewControlViewModel : ViewModelBase, ILiveViewControlViewModel, ISplitViewOpenedNotifier
    {
        /// <summary>
        /// Upper bound on how long the first load waits for a camera or door station to join the
        /// session before auto-starting full screen; if none arrives within two seconds, the normal
        /// live view is shown instead.
        /// </summary>
        private static readonly TimeSpan FullScreenWaitCamerasLoadingTimeout = TimeSpan.FromSeconds(2);
        /// <summary>
        /// Joystick button indexes that step the selection backwards and forwards;
        /// OnJoystickButtonDown ignores every other button index.
        /// </summary>
        private const int PreviousCameraButtonIndex = 4;
        private const int NextCameraButtonIndex = 5;
        private readonly ICameraSelectionControlHeightLiveViewSetting selectionControlHeightSetting;
        private readonly ISplitViewWindowViewModel splitViewWindowViewModel;
        private readonly ILiveCamerasService liveCamerasService;
        private readonly Func<Camera, ICustomActionMenuItemViewModel> customActionMenuItemViewModelProvider;
        private readonly ISnapshotFileNamer snapshotFileNamer;
        private readonly IViewService viewService;
        private readonly IStartInFullScreenSetting autoStartFullScreenSetting;
        private readonly ILogOutService logOutService;
        private readonly ICameraJoystickService cameraJoystickService;
        private readonly IPreferHigherQualityVideoSetting preferHigherQualityVideoSetting;
        private readonly Func<IKeyboardListener> keyboardListenerProvider;
        private readonly IViewModeAreaIdentityBuilder viewModeAreaIdentityBuilder;
        private readonly ISnapshotEnabledSetting snapshotEnabledSetting;
        private readonly ICurrentUserAccessLevelService currentUserAccessLevelService;
        private readonly INameService nameService;
        private readonly IAudioConfigurationService audioConfigurationService;
        private readonly IStreamingTimerService streamingTimerService;
        private readonly IEventWaiterFactory eventWaiterFactory;
        private readonly ISessionDeviceNotifier sessionDeviceNotifier;
        private readonly Func<VideoControlViewModelParameters, IMainVideoControlViewModel> videoControlViewModelProvider;

        /// <summary>
        /// Watches ActualState and HasAudio of the current video view model; it is replaced each
        /// time a new view model is built, so its handlers follow the active one.
        /// </summary>
        private PropertyObserver<IMainVideoControlViewModel>? propertyObserver;
        /// <summary>
        /// Set after the first load, so full screen is auto-started only on the first
        /// OnLoadedAsync.
        /// </summary>
        private bool hasLoadedAtLeastOnce;
        /// <summary>
        /// True while the full-screen dialog is open; joystick stepping is suppressed during that
        /// time.
        /// </summary>
        private bool isFullScreenModeShowing;
        /// <summary>
        /// Created in OnLoadedAsync and released in OnUnloaded, which also sets it back to null.
        /// </summary>
        private IDisposable? selectedLiveCameraChangedSubscription;
        /// <summary>
        /// The keyboard listener and its F11 subscription are dereferenced in OnUnloaded without
        /// null checks, so OnUnloaded must only run after OnLoadedAsync.
        /// </summary>
        private IKeyboardListener? keyboardListener;
        private IDisposable? keyboardSubscription;

        /// <summary>
        /// Raised just before the full-screen dialog is shown, whether it is opened by auto-start,
        /// F11 or the split view command.
        /// </summary>
        public event EventHandler? SplitViewOpened;

        public LiveViewControlViewModel(
            ILiveCamerasService liveCamerasService,
            IPtzPresetsMenuItemViewModel ptzPresetsMenuItemViewModel,
            Func<Camera, ICustomActionMenuItemViewModel> customActionMenuItemViewModelProvider,
            IViewService viewService,
            ISnapshotFileNamer snapshotFileNamer,
            ICommandManagerObserver commandManagerObserver,
            ICameraSelectionControlHeightLiveViewSetting selectionControlHeight,
            Func<VideoControlViewModelParameters, IMainVideoControlViewModel> videoControlProvider,
            ISplitViewWindowViewModel splitViewWindowViewModel,
            IStartInFullScreenSetting autoStartFullScreenSetting,
            Func<Action<int>, ILiveViewVolumeIndicatorViewModel> volumeIndicatorControlViewModelProvider,
            ILightControlViewModel lightControlViewModel,
            ILogOutService logOutService,
            ICameraJoystickService cameraJoystickService,
            IPreferHigherQualityVideoSetting preferHigherQualityVideoSetting,
            Func<IKeyboardListener> keyboardListenerProvider,
            IViewModeAreaIdentityBuilder viewModeAreaIdentityBuilder,
            ISnapshotEnabledSetting snapshotEnabledSetting,
            ICurrentUserAccessLevelService currentUserAccessLevelService,
            INameService nameService,
            IOverlayViewModel overlayViewModel,
            IAudioConfigurationService audioConfigurationService,
            IConfigurationStatusService configurationStatusService,
            ICameraImageSelectionViewModel cameraImageSelectionViewModel,
            IStreamingTimerService streamingTimerService,
            IEventWaiterFactory eventWaiterFactory,
            ISessionDeviceNotifier sessionDeviceNotifier)
        {
            this.liveCamerasService = liveCamerasService;
            this.customActionMenuItemViewModelProvider = customActionMenuItemViewModelProvider;
            PtzPresetsControlViewModel = ptzPresetsMenuItemViewModel;
            this.viewService = viewService;
            this.snapshotFileNamer = snapshotFileNamer;
            selectionControlHeightSetting = selectionControlHeight;
            this.splitViewWindowViewModel = splitViewWindowViewModel;
            this.autoStartFullScreenSetting = autoStartFullScreenSetting;
            // The volume indicator receives UpdateVolume as its callback, so slider changes are
            // pushed to whichever video view model is current.
            VolumeIndicatorControlViewModel = volumeIndicatorControlViewModelProvider(UpdateVolume);

            LightControlViewModel = lightControlViewModel;
            OverlayViewModel = overlayViewModel;
            CameraImageSelectionViewModel = cameraImageSelectionViewModel;
            this.streamingTimerService = streamingTimerService;
            this.eventWaiterFactory = eventWaiterFactory;
            this.sessionDeviceNotifier = sessionDeviceNotifier;

            this.logOutService = logOutService;
            this.cameraJoystickService = cameraJoystickService;
            this.preferHigherQualityVideoSetting = preferHigherQualityVideoSetting;
            this.keyboardListenerProvider = keyboardListenerProvider;
            this.viewModeAreaIdentityBuilder = viewModeAreaIdentityBuilder;
            this.snapshotEnabledSetting = snapshotEnabledSetting;
            this.currentUserAccessLevelService = currentUserAccessLevelService;
            this.nameService = nameService;
            this.audioConfigurationService = audioConfigurationService;
            videoControlViewModelProvider = videoControlProvider;

            // Split view can only run when at least one live camera exists; the snapshot and
            // height commands have no guard here.
            TakeSnapshotCommand = new RelayCommand(TakeSnapshot);
            SplitViewCommand = new RelayCommand(ShowSplitView, CanShowSplitView);
            SaveSelectionControlHeightCommand = new RelayCommand(SaveCameraSelectionControlHeight);

            // Restores the saved selection panel height before the view binds to it.
            LoadCameraSelectionControlHeight();

            // Re-raises change notifications for every property whenever the command manager
            // observer fires, which also refreshes derived getters such as CanStretch and
            // CanTakeSnapshot.
            commandManagerObserver.RegisterHandler(NotifyAllPropertiesChanged);

            // Joystick input is hooked here rather than in OnLoadedAsync.
            this.cameraJoystickService.JoystickButtonDown += OnJoystickButtonDown;
            // Only name changes for the currently selected camera update CurrentName; names of
            // other cameras are filtered out.
            nameService.CameraNameObservable
                .Where(n => n.CameraId == liveCamerasService.SelectedCamera?.Id)
                .Subscribe(n => CurrentName = n.Name);

            // When the selected camera's configuration status reaches Ok, its audio status is
            // fetched again, so DeviceAudioEnabled reflects the device after configuration
            // completes.
            configurationStatusService.DeviceStatusChanged
                .Where(n => n.SerialNumber == liveCamerasService.SelectedCamera?.SerialNumber && n.Status == ConfigurationStatus.Ok)
                .Subscribe(n => UpdateAudioStatusAsync(liveCamerasService.SelectedCamera).FailOnFaulted());
        }

        /// <summary>
        /// Height of the camera selection panel, created in pixels from the stored setting and
        /// written back by SaveSelectionControlHeightCommand.
        /// </summary>
        public GridLength CameraSelectionControlHeight
        {
            get => Get<GridLength>();
            set => Set(value);
        }

        /// <summary>
        /// Administrators can always take snapshots; other users can only when the snapshot setting
        /// is on.
        /// </summary>
        public bool IsSnapshotFunctionEnabled
            => currentUserAccessLevelService.CurrentUserAccessLevel == UserAccessLevel.Administrator ||
               snapshotEnabledSetting.Value;

        public ICommand SaveSelectionControlHeightCommand { get; }

        public HelpId HelpId => HelpId.LiveView;

        public IMainVideoControlViewModel? VideoControlViewModel { get; private set; }

        public ILiveViewVolumeIndicatorViewModel VolumeIndicatorControlViewModel { get; }

        public ICommand TakeSnapshotCommand { get; }

        public ICommand SplitViewCommand { get; }

        public IPtzPresetsMenuItemViewModel PtzPresetsControlViewModel { get; }

        public ICustomActionMenuItemViewModel? CustomActionMenuItemViewModel { get; private set; }

        public ILightControlViewModel LightControlViewModel { get; }

        public IOverlayViewModel OverlayViewModel { get; }

        public ICameraImageSelectionViewModel CameraImageSelectionViewModel { get; }

        public string CurrentName
        {
            get => Get<string>();
            private set => Set(value);
        }

        /// <summary>
        /// Reads straight from the stored preference; the setter does nothing when the value is
        /// unchanged, otherwise it saves the preference and rebuilds the video view model so the
        /// new stream profile is requested.
        /// </summary>
        public bool IsHighQualitySelected
        {
            get => preferHigherQualityVideoSetting.Value;
            set
            {
                if (IsHighQualitySelected == value)
                {
                    return;
                }

                Set(value);
                preferHigherQualityVideoSetting.Value = value;
                CreateViewModelForSelectedCamera(liveCamerasService.SelectedCamera);
            }
        }

        /// <summary>
        /// Both derived flags need a video view model and at least one live camera; snapshots also
        /// need the stream to be actually playing.
        /// </summary>
        public bool CanStretch => VideoControlViewModel != null && AnyViewableCameras;

        public bool CanTakeSnapshot => VideoControlViewModel != null && AnyViewableCameras
            && VideoControlViewModel.ActualState == ActualState.Playing;

        public string TrackName => "Live view";

        /// <summary>
        /// HasAudio describes the stream itself, while DeviceAudioEnabled holds the camera's audio
        /// configuration as fetched by UpdateAudioStatusAsync.
        /// </summary>
        public bool StreamHasAudio => VideoControlViewModel != null && VideoControlViewModel.HasAudio;

        public bool DeviceAudioEnabled
        {
            get => Get<bool>();
            private set => Set(value);
        }


        /// <summary>
        /// True as soon as the live camera list has one entry.
        /// </summary>
        private bool AnyViewableCameras => liveCamerasService.Cameras.Any();

        public override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();

            // A new keyboard listener is created on every load; F11 calls ShowSplitView directly,
            // without the CanShowSplitView check that the split view command uses.
            keyboardListener = keyboardListenerProvider();
            keyboardSubscription = keyboardListener.KeyDownObservable
                .Where(Key.F11)
                .Subscribe(_ => ShowSplitView());

            // While loaded, each selection change drives CreateViewModelForSelectedCamera.
            selectedLiveCameraChangedSubscription =
                liveCamerasService.SelectedLiveCameraChanged.Subscribe(OnCameraSelectionChanged);
            SystemEvents.PowerModeChanged += PowerModeChanged;
            RenderCapability.TierChanged += RenderCapabilityTierChanged;

            // Full screen starts automatically only if the setting is on, this is the first load,
            // and the user has not logged out before; after a logout and a new login the ordinary
            // view is shown.
            var goInFullscreen = autoStartFullScreenSetting.Value &&
                !hasLoadedAtLeastOnce &&
                !logOutService.HasLoggedOutAtLeastOnce;

            //Check if we have any cameras before entering fullscreen
            if (goInFullscreen)
            {
                // Waits up to FullScreenWaitCamerasLoadingTimeout for a camera to appear, so a
                // site with no cameras does not open an empty full screen.
                goInFullscreen = await SiteHasAnyCamerasAsync();
            }

            if (goInFullscreen)
            {
                //IMPORTANT:
                //Calling ShowFullScreenWindow will make fullscreen visible and block the thread until it is closed.
                //Don't add new code after a call to ShowFullScreenWindow. New code should be added before the call.
                ShowFullScreenWindow();
            }
            else
            {
                // A live view telemetry timer starts only on the path without full screen;
                // OnUnloaded sends and disposes it.
                streamingTimerService.CreateTimer(StreamType.LiveView);
            }

            // Marked after the decision, so later loads never auto-start full screen.
            hasLoadedAtLeastOnce = true;
            IsHighQualitySelected = preferHigherQualityVideoSetting.Value;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            // Ends the telemetry timer started by OnLoadedAsync or StartStreaming, then releases
            // the input handlers and the joystick's camera binding.
            streamingTimerService.SendTelemetryAndDisposeTimer();
            keyboardSubscription!.Dispose();
            keyboardListener!.Dispose();
            cameraJoystickService.DeactivateJoystickSetCamera();

            SystemEvents.PowerModeChanged -= PowerModeChanged;
            RenderCapability.TierChanged -= RenderCapabilityTierChanged;

            // Once this subscription is disposed, selection changes made while unloaded no longer
            // rebuild the video view model.
            selectedLiveCameraChangedSubscription?.Dispose();
            selectedLiveCameraChangedSubscription = null;
            CameraImageSelectionViewModel.Dispose();
        }

        private void OnJoystickButtonDown(object? sender, JoystickButtonDownEventArgs joystickButtonDownEventArgs)
        {
            // Stepping is blocked while full screen is open and needs at least two cameras; with
            // one camera both buttons do nothing.
            if (!CanExecuteStepping())
            {
                return;
            }

            if (joystickButtonDownEventArgs.ButtonIndex == PreviousCameraButtonIndex)
            {
                liveCamerasService.SelectPreviousCamera();
            }
            else if (joystickButtonDownEventArgs.ButtonIndex == NextCameraButtonIndex)
            {
                liveCamerasService.SelectNextCamera();
            }
        }

        private void OnCameraSelectionChanged(SelectedLiveCameraChangeNotification notification)
        {
            // Image loading is started without being awaited, so the video view model is rebuilt
            // straight away.
            CameraImageSelectionViewModel.LoadImagesAsync(notification.Camera);
            CreateViewModelForSelectedCamera(notification.Camera);
        }

        private void SaveCameraSelectionControlHeight()
        {
            // Only the numeric part of the GridLength is stored; LoadCameraSelectionControlHeight
            // turns it back into a pixel length.
            selectionControlHeightSetting.Value = CameraSelectionControlHeight.Value;
        }

        private void LoadCameraSelectionControlHeight()
        {
            CameraSelectionControlHeight = new GridLength(selectionControlHeightSetting.Value);
        }

        private void CreateViewModelForSelectedCamera(Camera? camera)
        {
            // The name and audio flag of the previous camera are cleared first, so a missing name
            // or a pending audio query shows blank and disabled values.
            DeviceAudioEnabled = false;
            CurrentName = string.Empty;

            // With no selection the video view model is dropped and every binding is refreshed;
            // the other camera-specific view models keep their last camera.
            if (camera is null)
            {
                VideoControlViewModel = null;
                NotifyAllPropertiesChanged();
                return;
            }

            if (nameService.TryGetName(camera.Id, out var name))
            {
                CurrentName = name!;
            }
            // The audio query runs in the background and sets DeviceAudioEnabled when it
            // completes; its task is passed to FailOnFaulted rather than awaited.
            UpdateAudioStatusAsync(camera).FailOnFaulted();
            // PTZ capabilities must be updated before the parameters are built, because
            // HasPtzSupport is read into them.
            PtzPresetsControlViewModel.UpdatePtzCapabilities(camera);

            // With IsHighQualitySelected true the High profile is requested; otherwise Low.
            var preferredStream = IsHighQualitySelected ? StreamProfileQuality.High : StreamProfileQuality.Low;
            var viewModeIdentity = viewModeAreaIdentityBuilder.ToGlobalIdentifier(camera.Id);

            var parameters = new VideoControlViewModelParameters(
                camera, preferredStream, viewModeIdentity, true, PtzPresetsControlViewModel.HasPtzSupport, false,
                false, false);

            // A new video view model is created on every call; stretching is turned off and the
            // volume is copied from the indicator, so switching cameras keeps the user's volume.
            VideoControlViewModel = videoControlViewModelProvider(parameters);
            VideoControlViewModel.IsStretchingVideo = false;

            VideoControlViewModel.Volume = VolumeIndicatorControlViewModel.Volume;
            VideoControlViewModel.QualityMode = H264QualityMode.DecreasedMotionBlur;

            // Changes to ActualState or HasAudio re-raise all property notifications, which keeps
            // CanTakeSnapshot and StreamHasAudio in step with the stream.
            propertyObserver = new PropertyObserver<IMainVideoControlViewModel>(VideoControlViewModel);
            propertyObserver.RegisterHandler(viewModel => viewModel.ActualState, NotifyStateChanged);
            propertyObserver.RegisterHandler(viewModel => viewModel.HasAudio, NotifyStateChanged);

            // Bindings are refreshed before the joystick, the light control and the custom actions
            // are moved to the new camera.
            NotifyAllPropertiesChanged();

            cameraJoystickService.SetCamera(camera);

            LightControlViewModel.UpdateCameraAsync(camera).FailOnFaulted();

            CreateCustomActionViewModel(camera);
        }

        private async Task UpdateAudioStatusAsync(Camera camera)
        {
            // No cancellation is supported here; DeviceAudioEnabled becomes true only for
            // CameraAudioStatus.Enabled, and any other status sets it false.
            var status = await audioConfigurationService.GetAudioStatusAsync(camera.Id, CancellationToken.None);

            DeviceAudioEnabled = status == CameraAudioStatus.Enabled;
        }

        private void CreateCustomActionViewModel(Camera camera)
        {
            // The previous custom action view model is disposed before its replacement is created
            // for the new camera.
            CustomActionMenuItemViewModel?.Dispose();
            CustomActionMenuItemViewModel = customActionMenuItemViewModelProvider(camera);
        }

        private void TakeSnapshot()
        {
            Log.Info("ControlEvent - Take snapshot");

            if (VideoControlViewModel == null)
            {
                return;
            }

            // The snapshot file name is built from the selected camera's display name, which
            // requires a selected camera view model whenever a video view model exists.
            var filePath = snapshotFileNamer.CreateSnapshotFilePath(liveCamerasService.SelectedCameraViewModel!.CameraName);
            VideoControlViewModel.TakeSnapshot(filePath);
        }

        private void ShowSplitView()
        {
            Log.Info("ControlEvent - Show split view");

            if (VideoControlViewModel == null)
            {
                return;
            }

            // ReuseControl is set before streaming stops and the dialog opens, and it is reset on
            // the rebuilt view model afterwards.
            VideoControlViewModel.ReuseControl = true;
            // Stopping streaming also sends and disposes the live view telemetry timer, so the
            // split view timer below starts on its own.
            StopStreaming();

            // Sequence mode takes precedence over the split layout; otherwise the timer records
            // the column count, for example a Columns entry of "3" formatted with the invariant
            // culture.
            if (splitViewWindowViewModel.IsInSequence)
            {
                streamingTimerService.CreateTimer(StreamType.Sequence);
            }
            else if (splitViewWindowViewModel?.SplitControlViewModel != null)
            {
                var extras = new Dictionary<string, string>() {
                    { "Columns", splitViewWindowViewModel.SplitControlViewModel.CurrentColumns.ToString(CultureInfo.InvariantCulture)} }.ToImmutableDictionary();
                streamingTimerService.CreateTimer(StreamType.SplitView, extras);
            }

            ShowFullScreenWindow();

            //At this point fullscreen window has been closed.
            //Any code after this point will run after the window has closed.
            streamingTimerService.SendTelemetryAndDisposeTimer();
            // After the dialog closes, a new video view model is built for whichever camera is
            // selected then, and streaming and a new live view timer start on it.
            CreateViewModelForSelectedCamera(liveCamerasService.SelectedCamera);
            StartStreaming();
            if (VideoControlViewModel != null)
            {
                VideoControlViewModel.ReuseControl = false;
            }
        }

        private async Task<bool> SiteHasAnyCamerasAsync()
        {
            // Only an added Camera or DoorStation notification satisfies the waiter; other product
            // types or other kinds of change keep it waiting until the two-second timeout.
            using var eventAwaiter = eventWaiterFactory.CreateEventWaiter(
                sessionDeviceNotifier.SessionDeviceChanged,
                n => (n.ProductType == ProductType.Camera || n.ProductType == ProductType.DoorStation)
                    && n is SessionDeviceAddedNotification,
                FullScreenWaitCamerasLoadingTimeout);

            try
            {
                await eventAwaiter.WaitForEventAsync();
                return true;
            }
            catch (TaskCanceledException)
            {
                Log.Info($"No cameras were loaded within {FullScreenWaitCamerasLoadingTimeout}");
                return false;
            }
        }

        private void ShowFullScreenWindow()
        {
            // The joystick is unbound during full screen; once the dialog returns, it is bound
            // again to the selected camera along with the light control.
            cameraJoystickService.DeactivateJoystickSetCamera();

            // The flag stays true for the whole blocking dialog, which is what stops joystick
            // stepping in the meantime.
            isFullScreenModeShowing = true;
            SplitViewOpened?.Invoke(this, EventArgs.Empty);

            viewService.ShowDialog<FullScreenWindow>(this, splitViewWindowViewModel);

            LightControlViewModel.UpdateCameraAsync(liveCamerasService.SelectedCamera).FailOnFaulted();
            cameraJoystickService.SetCamera(liveCamerasService.SelectedCamera);

            isFullScreenModeShowing = false;
        }

        private bool CanShowSplitView()
        {
            return liveCamerasService.Cameras.Count > 0;
        }

        private bool CanExecuteStepping()
        {
            return !isFullScreenModeShowing && liveCamerasService.Cameras.Count > 1;
        }

        /// <summary>
        /// StartStreaming and StopStreaming are paired: each opens or closes the live view
        /// telemetry timer and toggles streaming on the view model and on the live camera service,
        /// and both do nothing without a video view model.
        /// </summary>
        private void StartStreaming()
        {
            if (VideoControlViewModel == null)
            {
                return;
            }

            streamingTimerService.CreateTimer(StreamType.LiveView);
            VideoControlViewModel.IsStreamingEnabled = true;
            liveCamerasService.StartStreaming();
        }

        private void StopStreaming()
        {
            if (VideoControlViewModel == null)
            {
                return;
            }

            streamingTimerService.SendTelemetryAndDisposeTimer();
            VideoControlViewModel.IsStreamingEnabled = false;
            liveCamerasService.StopStreaming();
        }

        private void PowerModeChanged(object sender, PowerModeChangedEventArgs eventArgs)
        {
            // On resume, streaming restarts only if split view is not loaded; on suspend, the
            // current view model is flagged to reuse its control.
            if (eventArgs.Mode == PowerModes.Resume && !splitViewWindowViewModel.IsLoaded)
            {
                StartStreaming();
            }
            else if (eventArgs.Mode == PowerModes.Suspend && VideoControlViewModel != null)
            {
                VideoControlViewModel.ReuseControl = true;
            }
        }

        /// <summary>
        /// The parameter is ignored; any tracked change refreshes every binding.
        /// </summary>
        private void NotifyStateChanged(IMainVideoControlViewModel? videoControlViewModel)
        {
            NotifyAllPropertiesChanged();
        }

        private void UpdateVolume(int volume)
        {
            // Without a video view model the volume is dropped here, but the next view model
            // copies the indicator's volume when it is built.
            if (VideoControlViewModel != null)
            {
                VideoControlViewModel.Volume = volume;
            }
        }

        /// <summary>
        /// A render tier change restarts streaming around a rebuilt view model: the old one is
        /// stopped, a new one is built for the selected camera, and streaming starts on it.
        /// </summary>
        private void RenderCapabilityTierChanged(object? sender, EventArgs e)
        {
            Log.Info("Render capability tier changed. Restarting streams.");
            StopStreaming();
            CreateViewModelForSelectedCamera(liveCamerasService.SelectedCamera);
            StartStreaming();
        }

    }
}
