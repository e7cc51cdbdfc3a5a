/*
 * Drives the full-size live video control for one camera on top of the shared video control base,
 * adding mechanical PTZ, keyboard zoom and pan, snapshots, dewarp view modes and hardware decoding
 * choices. The mechanical PTZ command object is built once in the constructor, and its support
 * flags are kept in step with the capability updates and the mechanical/digital mode. OnLoaded
 * attaches the keyboard listener, door station muting and the selected-image subscription before
 * calling the base, and OnUnloaded detaches them before calling the base. When this camera's
 * selected image changes, the live view is stopped and restarted, and the new stream profile name
 * comes from the current image index.
 */
using ValleRa;
using Telvonex.UI.Mvvm;
using Telvonex.Vapix.Ptz;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.LensParam;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.Ptz;
using CameraCompanion.Devices.Status;
using CameraCompanion.LiveView.DoorStation;
using CameraCompanion.LiveView.MechanicalPtz;
using CameraCompanion.Media.Snapshot.Result;
using CameraCompanion.Media.Status;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Media.Streaming;
using CameraCompanion.Media.StreamingSessions;
using CameraCompanion.Media.Video;
using CameraCompanion.Media.ViewModes;
using CameraCompanion.Recordings.Playback;
using Common.KeyboardManagement;
using Common.Settings;
using Common.Telemetry;
using System;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;

namespace CameraCompanion.LiveView.Private
{
    internal class MainVideoControlViewModel : VideoControlViewModelBase, IMainVideoControlViewModel
    {
        /// <summary>
        /// Amount passed to the zoom command for one key press: plus keys send +1000 and minus keys
        /// send -1000.
        /// </summary>
        private const int ZoomStep = 1000;

        private readonly Func<bool, IKeyboardListener> keyboardListenerProvider;
        private readonly ISnapshotResultService snapshotResultService;
        private readonly IResolutionFormatLookup resolutionFormat;
        private readonly IHardwareDecodingSetting hardwareDecodingSetting;
        private readonly Func<ViewModeCollectionViewModelParameters, IViewModeCollectionViewModel> viewModeProvider;
        private readonly IPreferHigherQualityVideoSetting preferHigherQualityVideoSetting;
        private readonly IDoorStationCallNotifier doorStationCallNotifier;
        private readonly IMechanicalPtzCommands mechanicalPtzCommands;
        private readonly IMainVideoTracker mainVideoTracker;
        private readonly ILiveImageService liveImageService;
        private readonly ISelectedImageChangeNotifier selectedImageChangeNotifier;
        private readonly bool isInSequence;
        /// <summary>
        /// Stays false until NotifyCapabilitiesUpdated runs, and is read only by the
        /// IsUsingMechanicalPtz setter.
        /// </summary>
        private bool hasZoomSupport;
        /// <summary>
        /// Static, so every instance shares one saved volume, and the most recent door station call
        /// in any instance overwrites it.
        /// </summary>
        private static int volumeBeforeMuting;

        private readonly string viewModeIdentifier;
        private readonly bool isViewModesLinked;
        /// <summary>
        /// Created in OnLoaded and disposed in OnUnloaded without a null check, so OnUnloaded
        /// relies on OnLoaded having run first.
        /// </summary>
        private IDisposable selectedImageChangedSubscription;

        public MainVideoControlViewModel(
            VideoControlViewModelParameters parameters,
            IStreamingSessionService streamingSessionService,
            IPtzCapabilitiesCache ptzCapabilitiesCache,
            ITiltOrientationService tiltOrientationService,
            ICameraStatusControlViewModel cameraStatusControlViewModel,
            IUrlBuilder urlBuilder,
            IDefaultStreamProfileService defaultStreamProfileNameBuilder,
            Func<Camera, IMechanicalPtzCommands> mechanicalPtzCommandsProvider,
            IReconnectionTimer reconnectionTimer,
            Func<bool, IKeyboardListener> keyboardListenerProvider,
            ISnapshotResultService snapshotResultService,
            IResolutionFormatLookup resolutionFormat,
            IHardwareDecodingSetting hardwareDecodingSetting,
            ITurnVideoTimeoutService turnVideoTimeoutService,
            IDeviceStatusService deviceStatusService,
            Func<ViewModeCollectionViewModelParameters, IViewModeCollectionViewModel> viewModeProvider,
            IPreferHigherQualityVideoSetting preferHigherQualityVideoSetting,
            IDoorStationCallNotifier doorStationCallNotifier,
            INativeImageHeightCache nativeImageHeightCache,
            ILensProfileCache lensProfileCache,
            ICloudBridgeService cloudBridgeService,
            INameService nameService,
            IMainVideoTracker mainVideoTracker,
            ILiveImageService liveImageService,
            ISelectedImageChangeNotifier selectedImageChangeNotifier)
            : base(
                  parameters,
                  streamingSessionService,
                  ptzCapabilitiesCache,
                  tiltOrientationService,
                  cameraStatusControlViewModel,
                  urlBuilder,
                  defaultStreamProfileNameBuilder,
                  reconnectionTimer,
                  deviceStatusService,
                  turnVideoTimeoutService,
                  nativeImageHeightCache,
                  lensProfileCache,
                  cloudBridgeService,
                  nameService)
        {
            this.keyboardListenerProvider = keyboardListenerProvider;
            this.snapshotResultService = snapshotResultService;
            this.resolutionFormat = resolutionFormat;
            this.hardwareDecodingSetting = hardwareDecodingSetting;
            this.viewModeProvider = viewModeProvider;
            this.preferHigherQualityVideoSetting = preferHigherQualityVideoSetting;
            this.doorStationCallNotifier = doorStationCallNotifier;
            this.mainVideoTracker = mainVideoTracker;
            this.liveImageService = liveImageService;
            this.selectedImageChangeNotifier = selectedImageChangeNotifier;

            viewModeIdentifier = parameters.ViewModeIdentifier;
            isViewModesLinked = parameters.IsViewModesLinked;

            // The three PTZ command properties expose this object's commands, so bindings and the
            // keyboard handlers execute the same instances.
            mechanicalPtzCommands = mechanicalPtzCommandsProvider.Invoke(Camera);
            PtzCenterOnPointCommand = mechanicalPtzCommands.CenterOnPointCommand;
            PtzZoomCommand = mechanicalPtzCommands.ZoomCommand;
            PtzPanTiltCommand = mechanicalPtzCommands.PanTiltCommand;
            HasPtzSupport = parameters.HasPtzSupport;
            IsInSplit = parameters.IsInSplit;
            IsInFullScreen = parameters.IsInFullScreen;
            isInSequence = parameters.IsInSequence;
            // Must come after HasPtzSupport is set because the setter copies it into the commands;
            // at this point hasZoomSupport is still false, so zoom stays disabled until
            // capabilities arrive.
            IsUsingMechanicalPtz = HasPtzSupport;
        }

        public bool IsInSplit { get; }

        public bool IsInFullScreen { get; }

        public bool IsStretchingVideo
        {
            get => Get<bool>();
            set => Set(value);
        }

        public Size Resolution
        {
            get => Get<Size>();
            set
            {
                // Stretching is switched off before the new size is stored, and the full property
                // refresh then updates every binding.
                if (resolutionFormat.IsCorridorOrPanorama(value))
                {
                    IsStretchingVideo = false;
                }

                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// The view mode collection exists only while a dewarp transform is set, so this is false
        /// without one or when several views are selected.
        /// </summary>
        public bool IsDewarpNavigationSupported =>
            IsDewarpEffectSupported && ViewModeCollectionViewModel != null && ViewModeCollectionViewModel.IsSelectedViewModeSingleView;

        public bool DisableDewarpKeyboardCapturing =>
            IsInSplit || !IsDewarpEffectSupported;

        public bool HasPtzSupport
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public ImageSource SnapshotPath
        {
            get => Get<ImageSource>();
            set => Set(value);
        }

        public ICommand PtzCenterOnPointCommand { get; }

        public ICommand PtzZoomCommand { get; }

        public ICommand PtzPanTiltCommand { get; }

        public bool IsUsingMechanicalPtz
        {
            get => Get<bool>();
            set
            {
                Set(value);

                // When mechanical PTZ is on, the stored capability flags are pushed to the
                // commands; when it is off, both flags are cleared there.
                if (value)
                {
                    mechanicalPtzCommands.HasPtzSupport = HasPtzSupport;
                    mechanicalPtzCommands.HasZoomSupport = hasZoomSupport;
                }
                else
                {
                    mechanicalPtzCommands.HasPtzSupport = false;
                    mechanicalPtzCommands.HasZoomSupport = false;
                }

                // A full refresh is needed because IsUsingDigitalPtz is computed and has no setter
                // of its own to raise a change.
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Digital PTZ is the fallback, used only when neither mechanical PTZ nor dewarp navigation
        /// applies.
        /// </summary>
        public bool IsUsingDigitalPtz => !IsUsingMechanicalPtz && !IsDewarpNavigationSupported;

        public string SaveSnapshotToPath
        {
            get => Get<string>();
            set => Set(value);
        }

        public IViewModeCollectionViewModel ViewModeCollectionViewModel
        {
            get => Get<IViewModeCollectionViewModel>();
            private set => Set(value);
        }

        /// <summary>
        /// All three conditions must hold: not in split, the higher-quality setting on, and
        /// hardware decoding enabled in its setting.
        /// </summary>
        public bool IsHardwareDecodingEnabled => !IsInSplit
            && preferHigherQualityVideoSetting.Value
            && hardwareDecodingSetting.Value.IsEnabled;

        /// <summary>
        /// Falls back to 0 whenever hardware decoding is not enabled.
        /// </summary>
        public uint AdapterId => IsHardwareDecodingEnabled ? hardwareDecodingSetting.Value.AdapterId : 0;

        protected override bool AllowUnlimitedStreamingOverTurn => false;

        /// <summary>
        /// Both stay null when the control is in split or in a sequence, because OnLoaded then
        /// skips creating them.
        /// </summary>
        private IKeyboardListener maybeKeyboardListener;
        private IDisposable maybeKeyboardSubscription;

        public override void OnLoaded()
        {
            // Keyboard control and door station muting are attached only for a control that is
            // neither in split nor in a sequence.
            if (!IsInSplit && !isInSequence)
            {
                maybeKeyboardListener = keyboardListenerProvider.Invoke(true);
                maybeKeyboardSubscription = maybeKeyboardListener.KeyDownObservable
                    .Subscribe(e =>
                    {
                        // Keys other than these eight are ignored.
                        switch (e.Key)
                        {
                            case Key.Add:
                            case Key.OemPlus:
                                Zoom(ZoomStep);
                                break;
                            case Key.Subtract:
                            case Key.OemMinus:
                                Zoom(-ZoomStep);
                                break;
                            case Key.Up:
                                DirectionKeyPressed(PtzDirection.Up);
                                break;
                            case Key.Down:
                                DirectionKeyPressed(PtzDirection.Down);
                                break;
                            case Key.Left:
                                DirectionKeyPressed(PtzDirection.Left);
                                break;
                            case Key.Right:
                                DirectionKeyPressed(PtzDirection.Right);
                                break;
                        }
                    });

                // These handlers are added only in full screen, but OnUnloaded removes them
                // whatever the mode.
                if (IsInFullScreen)
                {
                    doorStationCallNotifier.FirstCall += HandleDoorStationCall;
                    doorStationCallNotifier.NoMoreCalls += HandleDoorStationCallEnded;
                }
            }

            // Only notifications whose CameraId equals this camera's Id get through, and each one
            // restarts the live view.
            selectedImageChangedSubscription = selectedImageChangeNotifier.SelectedImageChanged
                .Where(x => x.CameraId == Camera.Id)
                .Subscribe(OnSelectedImageChanged);

            // The base runs after this class has attached its own subscriptions.
            base.OnLoaded();
        }

        public override void OnUnloaded()
        {
            // Clearing the collection after disposing it also makes IsDewarpNavigationSupported
            // false.
            ViewModeCollectionViewModel?.Dispose();
            ViewModeCollectionViewModel = null;

            maybeKeyboardSubscription?.Dispose();
            maybeKeyboardSubscription = null;
            maybeKeyboardListener?.Dispose();
            maybeKeyboardListener = null;

            SnapshotPath = null;

            doorStationCallNotifier.FirstCall -= HandleDoorStationCall;
            doorStationCallNotifier.NoMoreCalls -= HandleDoorStationCallEnded;

            // Throws if OnLoaded never set this subscription.
            selectedImageChangedSubscription.Dispose();

            base.OnUnloaded();
        }

        /// <summary>
        /// The path is turned into an absolute Uri, so a relative path throws UriFormatException.
        /// </summary>
        public void ShowSnapshotTakenIndication(string path)
        {
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = new Uri(path);
            // OnLoad reads the whole image during EndInit, so the file is not kept open
            // afterwards.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.EndInit();
            // Freezing makes the bitmap immutable, so it can be used from threads other than the
            // one that built it.
            bitmap.Freeze();

            SnapshotPath = bitmap;
        }

        /// <summary>
        /// Only stores the path in a bindable property; this method does not capture anything
        /// itself.
        /// </summary>
        public void TakeSnapshot(string path)
        {
            SaveSnapshotToPath = path;
        }

        public void SnapshotCompleted(string path)
        {
            // Display of the result is handed to the presenter the service returns for this view
            // model.
            snapshotResultService.GetPresenter(this, true).ShowResult(path);
        }

        protected override void HandleChangeToPlayingStatus()
        {
            // The tracker is told the main video is playing each time the base reports the playing
            // status.
            mainVideoTracker.SetPlaying(TrackData.Create());
        }

        protected override void HandleStreamNotConnecting()
        {
            mainVideoTracker.Reset();
        }

        /// <summary>
        /// The previous collection is disposed before it is replaced, and a null transform leaves
        /// no collection.
        /// </summary>
        protected override void OnDewarpTransformChanged(IDewarpingTransform dewarpingTransform)
        {
            ViewModeCollectionViewModel?.Dispose();
            ViewModeCollectionViewModel = dewarpingTransform == null
                ? null
                : viewModeProvider(new ViewModeCollectionViewModelParameters(
                    Camera.Id,
                    TiltOrientation,
                    dewarpingTransform,
                    isViewModesLinked,
                    viewModeIdentifier,
                    NotifyAllPropertiesChanged));

            NotifyAllPropertiesChanged();
        }

        protected override void NotifyCapabilitiesUpdated(PtzCapabilities ptzCapabilities)
        {
            // hasZoomSupport is set first because the IsUsingMechanicalPtz setter below reads it.
            hasZoomSupport = ptzCapabilities.IsZoomSupported;
            HasPtzSupport = ptzCapabilities.IsPtzSupported;
            IsUsingMechanicalPtz = HasPtzSupport;

            mechanicalPtzCommands.HasPtzSupport = ptzCapabilities.IsPtzSupported;
            mechanicalPtzCommands.HasZoomSupport = ptzCapabilities.IsZoomSupported;
            // The video source index is copied on every capability update, next to the support
            // flags.
            mechanicalPtzCommands.VideoSourceIndex = Camera.VideoSourceIndex;
        }

        protected override async Task<LiveViewConfig> GetLiveViewConfigAsync(StreamProfileQuality streamProfileQuality)
        {
            // The selected image index is fetched again on every start, so a restart after a
            // selection change picks up the new image; for example, index 2 becomes profile image
            // 2 and the config's image index.
            var imageIndex = await liveImageService.GetSelectedImageIndexAsync(Camera.Id);
            return new LiveViewConfig(
                new LiveMediaConfiguration(
                    DefaultStreamProfileService.GetDefaultProfileName(
                        streamProfileQuality,
                        Camera.SerialNumber,
                        (uint)imageIndex),
                    AudioDisabled),
                imageIndex);
        }

        private void HandleDoorStationCall(object sender, EventArgs e)
        {
            // The current volume is saved before muting so that HandleDoorStationCallEnded can
            // restore it.
            volumeBeforeMuting = Volume;
            Volume = 0;
        }

        private void HandleDoorStationCallEnded(object sender, EventArgs e)
        {
            Volume = volumeBeforeMuting;
        }

        /// <summary>
        /// Does nothing unless mechanical PTZ is in use; the view element gets both element focus
        /// and keyboard focus before the zoom runs.
        /// </summary>
        private void Zoom(int zoomStep)
        {
            if (IsUsingMechanicalPtz)
            {
                if (View != null)
                {
                    var view = (UIElement)View.Element;
                    view.Focus();
                    Keyboard.Focus(view);
                }

                mechanicalPtzCommands.ZoomCommand.Execute(zoomStep);
            }
        }

        /// <summary>
        /// Works like Zoom but gives the view element only element focus before the pan or tilt
        /// command runs.
        /// </summary>
        private void DirectionKeyPressed(PtzDirection direction)
        {
            if (IsUsingMechanicalPtz)
            {
                if (View != null)
                {
                    ((UIElement)View.Element).Focus();
                }

                mechanicalPtzCommands.PanTiltCommand.Execute(direction);
            }
        }

        private void OnSelectedImageChanged(SelectedImageChangeNotification notification)
        {
            // The live view is stopped first so the restart uses a fresh config, and any fault
            // from the async start is passed to FailOnFaulted.
            StopLiveView();
            StartLiveViewAsync().FailOnFaulted();
        }
    }
}
