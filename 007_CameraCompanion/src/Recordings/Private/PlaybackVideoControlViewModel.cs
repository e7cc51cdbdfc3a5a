/*
 * Plays one recorded clip for one camera as a view model bound to a video element. Loading
 * subscribes to device status, playback-state and power events, reads tilt orientation and lens
 * data, and then starts or stops playback according to the status of the device serving the
 * recording. Starting builds and registers a connection point from the clip and the current
 * position, and Connect publishes a playback URL together with a requested play or pause state.
 * The bound element reports back through ActualState and IsStreamError, and these can schedule
 * delayed reconnects. Stopping cancels any pending reconnect, clears the URL and unregisters the
 * old connection point five seconds later. The connection point and reconnect state are shared
 * under syncRoot, while load and unload are serialized by an async lock.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValleRa;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.Status;
using CameraCompanion.LiveView;
using CameraCompanion.Media.Status;
using CameraCompanion.Media.StreamingSessions;
using CameraCompanion.Media.Video;
using CameraCompanion.Media.ViewModes;
using CameraCompanion.Recordings.Playback;
using CameraCompanion.Recordings.Playback.Scheduling;
using CameraCompanion.Recordings.RecordedVideoProvider;
using CameraCompanion.Telemetry;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using TelvonexVideoElementLib;
using Common;
using Common.Settings;
using Polly;
using Microsoft.Win32;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Common.Delay;
using System.Runtime.CompilerServices;
using CameraCompanion.Devices.LensParam;
using System.Windows.Media.Media3D;
using Telvonex.Dewarp;
using CameraCompanion.Media.Streaming;
using Camera = CameraCompanion.Cameras.Camera;
using TiltOrientation = CameraCompanion.Cameras.TiltOrientations.TiltOrientation;

namespace CameraCompanion.Recordings.Private
{
    internal class PlaybackVideoControlViewModel : ViewModelBase, IPlaybackVideoControlViewModel
    {
        /// <summary>
        /// Name raised for Position changes, because Position is backed by a plain field instead of
        /// the Get/Set property store.
        /// </summary>
        private const string PositionPropertyName = "Position";
        private readonly ILog log = Log.Create();
        /// <summary>
        /// Guards connectionPoint, reconnectCancellation and isReconnecting, which are read and
        /// written both from UI-triggered calls and from delayed task continuations.
        /// </summary>
        private readonly object syncRoot = new object();
        /// <summary>
        /// Serializes OnLoadedAsync and OnUnloadedAsync so that an unload cannot interleave with
        /// the awaits of a load that is still running.
        /// </summary>
        private readonly AsyncLock asyncLock = new AsyncLock();
        private readonly IPlaybackService playbackService;
        private readonly IStreamingSessionService streamingSessionService;
        private readonly IUrlBuilder urlBuilder;
        private readonly IReconnectionTimer reconnectionTimer;
        private readonly IFrameRateLimitThumbnailPlayback frameRateLimitThumbnailPlayback;
        private readonly ITimeSource timeSource;
        private readonly ITiltOrientationService tiltOrientationService;
        private readonly IHardwareDecodingSetting hardwareDecodingSetting;
        private readonly IPreferHigherQualityVideoSetting preferHigherQualityVideoSetting;
        private readonly IDeviceStatusService deviceStatusService;
        private readonly IRecordedVideoProviderService recordedVideoProviderService;
        private readonly Func<ViewModeCollectionViewModelParameters, IViewModeCollectionViewModel> viewModeCollectionViewModelProvider;
        private readonly INativeImageHeightCache nativeImageHeightCache;
        private readonly ILensProfileCache lensProfileCache;
        private readonly IDelayService delayService;
        private readonly IStreamingTimerService streamingTimerService;
        private readonly IViewModeAreaIdentityBuilder viewModeAreaIdentityBuilder;
        private readonly IFrameRateLimitMainPlayback frameRateLimitMainPlayback;
        private readonly IPlaybackStatusControlViewModel statusControlViewModel;
        /// <summary>
        /// Chooses which frame-rate limit setting GetCurrentFrameRateLimit uses: the thumbnail
        /// limit or the main playback limit.
        /// </summary>
        private readonly bool isPlaybackThumbnail;
        /// <summary>
        /// Positions set through ChangePosition. A later Position assignment with one of these
        /// values is dropped, and the first assignment with a different value clears the set.
        /// </summary>
        private readonly HashSet<TimeSpan> recentPositionMoves = new HashSet<TimeSpan>();
        private TimeSpan position;
        /// <summary>
        /// The registered connection point of the running playback, or null while stopped; it is
        /// swapped under syncRoot.
        /// </summary>
        private PlaybackConnectionPoint connectionPoint;
        /// <summary>
        /// Non-null only between StartPlayback and StopPlaybackAsync. Reconnect refuses to schedule
        /// while it is null, and cancelling it aborts a pending delayed reconnect.
        /// </summary>
        private CancellationTokenSource reconnectCancellation;
        private RecordingClip recordingClip;
        /// <summary>
        /// Serial number of the device that serves recorded video, fetched at load. Status
        /// filtering, the initial status check and the reconnect guard all compare against it.
        /// </summary>
        private string recordedVideoProvider;
        /// <summary>
        /// True while a delayed reconnect is pending, so repeated error states schedule at most one
        /// reconnect at a time.
        /// </summary>
        private bool isReconnecting;
        /// <summary>
        /// UTC time of the last accepted Position assignment. TimeSinceLastFrame is measured from
        /// it and stays null until the first assignment.
        /// </summary>
        private DateTime? lastTickUpdateTimestamp;
        private IDisposable connectionStatusSubscription;

        /// <summary>
        /// Stores the services and copies the camera, clip, status view model and thumbnail flag
        /// from parameters. Only parameters itself is null-checked here.
        /// </summary>
        public PlaybackVideoControlViewModel(
            PlaybackVideoParameters parameters,
            IPlaybackService playbackService,
            IStreamingSessionService streamingSessionService,
            IUrlBuilder urlBuilder,
            IReconnectionTimer reconnectionTimer,
            IFrameRateLimitMainPlayback frameRateLimitMainPlayback,
            IFrameRateLimitThumbnailPlayback frameRateLimitThumbnailPlayback,
            ITimeSource timeSource,
            ITiltOrientationService tiltOrientationService,
            IHardwareDecodingSetting hardwareDecodingSetting,
            IPreferHigherQualityVideoSetting preferHigherQualityVideoSetting,
            IDeviceStatusService deviceStatusService,
            IViewModeAreaIdentityBuilder viewModeAreaIdentityBuilder,
            INativeImageHeightCache nativeImageHeightCache,
            ILensProfileCache lensProfileCache,
            Func<ViewModeCollectionViewModelParameters, IViewModeCollectionViewModel> viewModeCollectionViewModelProvider,
            IRecordedVideoProviderService recordedVideoProviderService,
            IDelayService delayService,
            IStreamingTimerService streamingTimerService)
        {
            Parameter.RequiresNotNull(parameters);

            this.playbackService = playbackService;
            this.streamingSessionService = streamingSessionService;
            this.urlBuilder = urlBuilder;
            this.reconnectionTimer = reconnectionTimer;
            this.frameRateLimitMainPlayback = frameRateLimitMainPlayback;
            this.frameRateLimitThumbnailPlayback = frameRateLimitThumbnailPlayback;
            this.timeSource = timeSource;
            this.tiltOrientationService = tiltOrientationService;
            this.hardwareDecodingSetting = hardwareDecodingSetting;
            this.preferHigherQualityVideoSetting = preferHigherQualityVideoSetting;
            this.deviceStatusService = deviceStatusService;
            this.viewModeCollectionViewModelProvider = viewModeCollectionViewModelProvider;
            this.recordedVideoProviderService = recordedVideoProviderService;
            this.delayService = delayService;
            this.streamingTimerService = streamingTimerService;
            this.nativeImageHeightCache = nativeImageHeightCache;
            this.lensProfileCache = lensProfileCache;
            this.viewModeAreaIdentityBuilder = viewModeAreaIdentityBuilder;
            statusControlViewModel = parameters.StatusControlViewModel;
            Camera = parameters.Camera;
            recordingClip = parameters.RecordingClip;
            isPlaybackThumbnail = parameters.IsThumbnail;
        }

        public event EventHandler<EventArgs> PositionChanged;

        public event EventHandler<EventArgs> PlaybackEnded;

        public event EventHandler<EventArgs> Unloaded;

        public Camera Camera { get; }

        public ActualState ActualState
        {
            get => Get<ActualState>();
            set
            {
                // Each stored state is passed to ReportConnectionStatus, which may reset the
                // reconnection back-off, schedule a reconnect or raise PlaybackEnded.
                Set(value);
                ReportConnectionStatus();
            }
        }

        public Uri ConnectionUrl
        {
            get => Get<Uri>();
            set => Set(value);
        }

        public bool IsStreamError
        {
            get => Get<bool>();
            set
            {
                // Storing true requests a stop and schedules a reconnect through CheckErrorState.
                // While it stays true, ReportConnectionStatus ignores state changes.
                Set(value);
                CheckErrorState();
            }
        }

        public IDewarpingTransform DewarpTransform
        {
            get => Get<IDewarpingTransform>();
            set
            {
                var oldTransform = DewarpTransform;
                Set(value);
                // Only a different transform replaces the view-mode collection. The old collection
                // is disposed, and a new one is built from the mesh-warped transform, the tilt
                // orientation and the camera's global area identifier, or left null when the
                // transform is cleared.
                if (!Equals(oldTransform, value))
                {
                    ViewModeCollectionViewModel?.Dispose();
                    ViewModeCollectionViewModel = value == null ? null
                        : viewModeCollectionViewModelProvider.Invoke(new ViewModeCollectionViewModelParameters(
                            Camera.Id,
                            TiltOrientation,
                            value.MeshWarpedTransform,
                            true,
                            viewModeAreaIdentityBuilder.ToGlobalIdentifier(Camera.Id),
                            NotifyAllPropertiesChanged));
                }
            }
        }

        public TimeSpan Position
        {
            get => position;
            set
            {
                // A value recorded by ChangePosition is ignored here. For example, after
                // ChangePosition(40 s), an assignment of 40 s changes nothing, while 41 s clears
                // the set, stores the value, stamps the time and notifies.
                if (!recentPositionMoves.Contains(value))
                {
                    recentPositionMoves.Clear();
                    position = value;
                    lastTickUpdateTimestamp = timeSource.GetUtcTime();
                    NotifyPositionChanged();
                }
            }
        }

        /// <summary>
        /// Clip start time plus the relative position; for example, a start time T with a position
        /// of 90 seconds gives T plus 90 seconds.
        /// </summary>
        public DateTime AbsolutePosition => recordingClip.RecordingStartTime + Position;

        public RequestedState RequestedState
        {
            get => Get<RequestedState>();
            set => Set(value);
        }

        public double SpeedRatio
        {
            get => Get<double>();
            set
            {
                // A running playback gets its frame-rate limit recomputed for the new ratio.
                // Without a connection point, the ratio takes effect when StartPlayback next
                // builds one.
                if (connectionPoint != null)
                {
                    connectionPoint.FrameRateLimit = GetCurrentFrameRateLimit(value);
                }

                Set(value);
            }
        }

        public int Volume
        {
            get => Get<int>();
            set => Set(value);
        }

        public bool HasAudio
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ReuseControl
        {
            get => Get<bool>();
            set => Set(value);
        }

        public H264QualityMode QualityMode
        {
            get => Get<H264QualityMode>();
            set => Set(value);
        }

        public bool IsDewarpEffectSupported
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public DewarpData DewarpData
        {
            get => Get<DewarpData>();
            set => Set(value);
        }

        public TiltOrientation TiltOrientation
        {
            get => Get<TiltOrientation>();
            set => Set(value);
        }

        public Vector3D LensProfile
        {
            get => Get<Vector3D>();
            set => Set(value);
        }

        public int NativeImageHeight 
        {
            get => Get<int>();
            set => Set(value);
        }

        public IViewModeCollectionViewModel ViewModeCollectionViewModel
        {
            get => Get<IViewModeCollectionViewModel>();
            private set => Set(value);
        }

        /// <summary>
        /// Hardware decoding counts only when both the higher-quality preference and the hardware
        /// setting are on; otherwise AdapterId reports 0.
        /// </summary>
        public bool IsHardwareDecodingEnabled => preferHigherQualityVideoSetting.Value && hardwareDecodingSetting.Value.IsEnabled;

        public uint AdapterId => IsHardwareDecodingEnabled ? hardwareDecodingSetting.Value.AdapterId : 0;

        /// <summary>
        /// Null until Position has been assigned once, because the subtraction lifts over the
        /// nullable timestamp.
        /// </summary>
        public TimeSpan? TimeSinceLastFrame => timeSource.GetUtcTime() - lastTickUpdateTimestamp;

        /// <inheritdoc />
        public bool IsPlayingRecording(RecordingClip otherRecordingClip)
        {
            // Only Paused and Playing count, so connecting, stopped, ended or error states return
            // false even for the same recording.
            if (ActualState != ActualState.Paused && ActualState != ActualState.Playing)
            {
                return false;
            }

            return otherRecordingClip.RecordingId == recordingClip.RecordingId;
        }

        /// <inheritdoc />
        public void ChangeRecordingClip(RecordingClip newRecordingClip, TimeSpan newPosition)
        {
            Parameter.RequiresNotNull(newRecordingClip, nameof(newRecordingClip));

            log.Info("Change recording clip. RecordingId {0}, Position {1}", newRecordingClip.RecordingId, newPosition);

            // The clip is replaced first so that a restart builds its configuration from the new
            // clip.
            recordingClip = newRecordingClip;
            PlaybackConnectionPoint localConnectionPoint;
            lock (syncRoot)
            {
                localConnectionPoint = connectionPoint;
            }

            // With a live connection point, playback is stopped and restarted at the new position
            // without awaiting. Otherwise only the position moves, and the new clip is used when
            // playback next starts.
            if (localConnectionPoint != null)
            {
                StopAndStartPlaybackAsync(newPosition).FailOnFaulted();
            }
            else
            {
                ChangePosition(newPosition);
            }
        }

        /// <inheritdoc />
        public void ChangePosition(TimeSpan newPosition)
        {
            // Recording the value first makes a matching Position assignment a no-op. The
            // notification is raised here, but lastTickUpdateTimestamp is left unchanged.
            recentPositionMoves.Add(newPosition);
            position = newPosition;
            NotifyPositionChanged();
        }

        public override async Task OnLoadedAsync()
        {
            using (await asyncLock.LockAsync())
            {
                await base.OnLoadedAsync();
                // The provider is fetched before the subscription because the status filter
                // compares each notification's serial number with it.
                recordedVideoProvider = (string)await recordedVideoProviderService.GetAsync(Camera.SerialNumber, CancellationToken.None);

                connectionStatusSubscription = deviceStatusService.StatusChanged
                    .Where(status => status.SerialNumber == (SerialNumber)recordedVideoProvider)
                    .Subscribe(HandleConnectionStatusUpdated);

                log.Debug("Loaded");
                // These event subscriptions are removed again in OnUnloadedAsync.
                playbackService.CurrentStateChanged += PlaybackStateChanged;
                SystemEvents.PowerModeChanged += PowerModeChanged;

                TiltOrientation = await tiltOrientationService.GetAsync(Camera.SerialNumber, CancellationToken.None);
                // Dewarping is supported unless the orientation is NotApplicable; native image
                // height and lens profile are fetched only in that case.
                IsDewarpEffectSupported = TiltOrientation != TiltOrientation.NotApplicable;
                if (IsDewarpEffectSupported)
                {
                    NativeImageHeight = await nativeImageHeightCache.GetNativeImageHeightAsync(Camera.SerialNumber);
                    var lensProfile = await lensProfileCache.GetLensProfileAsync(Camera.SerialNumber);
                    LensProfile = lensProfile.Vector;
                }

                // The current status is applied immediately, so playback starts on load when the
                // device is Ok, without waiting for a status change.
                var status = deviceStatusService.GetStatus((SerialNumber)recordedVideoProvider);
                SetActualState(status, (SerialNumber)recordedVideoProvider);
            }
        }

        public override async Task OnUnloadedAsync()
        {
            using (await asyncLock.LockAsync())
            {
                await base.OnUnloadedAsync();
                // Subscriptions and the view-mode collection are released inside the lock before
                // playback stops.
                connectionStatusSubscription?.Dispose();
                ViewModeCollectionViewModel?.Dispose();

                log.Debug("Unloaded");
                playbackService.CurrentStateChanged -= PlaybackStateChanged;
                SystemEvents.PowerModeChanged -= PowerModeChanged;
                await StopPlaybackAsync();
            }
            // Unloaded is raised only after the async lock is released.
            OnUnloaded(EventArgs.Empty);
        }

        /// <summary> Called when the represented <see cref="Unloaded"/> event is raised. </summary>
        /// <param name="e"> An <see cref="EventArgs"/> that contains the event data. </param>
        protected virtual void OnUnloaded(EventArgs e)
        {
            Unloaded?.Invoke(this, e);
        }

        protected virtual void OnPositionChanged(EventArgs e)
        {
            PositionChanged?.Invoke(this, e);
        }

        protected virtual void OnPlaybackEnded(EventArgs e)
        {
            PlaybackEnded?.Invoke(this, e);
        }

        private void NotifyPositionChanged()
        {
            // Raised manually with the constant name because Position bypasses the Set store.
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(PositionPropertyName));
            OnPositionChanged(EventArgs.Empty);
        }

        private async Task StopAndStartPlaybackAsync(TimeSpan newPosition)
        {
            // Stopping first clears the old connection point and schedules its unregistration
            // before a new one is registered. StopPlaybackAsync also waits 500 ms before the
            // position moves.
            await StopPlaybackAsync();
            ChangePosition(newPosition);
            StartPlayback();
        }

        private void ReportConnectionStatus()
        {
            // While a stream error is flagged, state reports are skipped, because CheckErrorState
            // has already requested the stop and the reconnect.
            if (IsStreamError)
            {
                return;
            }

            log.Debug("Connection status reported: {0} HasStreamingSessionError: {1}", ActualState, statusControlViewModel.HasStreamingSessionError);
            switch (ActualState)
            {
                case ActualState.None:
                case ActualState.Connecting:
                case ActualState.NoContact:
                    break;
                case ActualState.Stopped:
                case ActualState.Paused:
                case ActualState.Playing:
                    // Reaching a stopped, paused or playing state counts as a working connection,
                    // so the reconnection back-off starts over.
                    reconnectionTimer.Reset();
                    break;
                case ActualState.NotReady:
                case ActualState.DecoderError:
                case ActualState.RenderingError:
                case ActualState.MediaComponentError:
                // Fall through
                case ActualState.NoAudioHardware:
                // Fall through
                case ActualState.ConnectionError:
                    // Every error state tries a reconnect. Reconnect returns early when the
                    // provider is not Ok, when playback is stopped, or when a reconnect is already
                    // pending.
                    Reconnect();
                    break;
                case ActualState.MediaEnded:
                    // The end of media only raises PlaybackEnded and leaves the connection point
                    // registered.
                    OnPlaybackEnded(EventArgs.Empty);
                    break;
                default:
                    // Any state not listed above throws.
                    throw Asserter.FailException("Unknown state: " + ActualState);
            }
        }

        private void HandleConnectionStatusUpdated(DeviceStatusChangedNotification notification)
        {
            SetActualState(notification.Status, notification.SerialNumber);
        }

        private void SetActualState(DeviceStatus deviceStatus, SerialNumber serialNumber)
        {
            switch (deviceStatus)
            {
                case DeviceStatus.NoContact:
                    log.Info($"No contact for {serialNumber}, pausing playback on camera: {Camera}");
                    // Playback is stopped without awaiting before the state becomes NoContact.
                    // ReportConnectionStatus leaves NoContact alone, so no reconnect is scheduled.
                    StopPlaybackAsync().FailOnFaulted();
                    ActualState = ActualState.NoContact;
                    break;
                case DeviceStatus.InMaintenance:
                    log.Info($"{serialNumber} in maintenance. Actual state set to connecting {Camera}");
                    // Maintenance only shows Connecting and leaves the current connection point as
                    // it is.
                    ActualState = ActualState.Connecting;
                    break;
                case DeviceStatus.Ok:
                    log.Info($"OK connection for {serialNumber}. Starting playback on camera: {Camera}");
                    // Ok starts playback from the current Position with a new connection point.
                    StartPlayback();
                    break;
                default:
                    log.Info($"Setting actual state to connection error on camera: {Camera}");
                    // Any other status becomes ConnectionError, which leads ReportConnectionStatus
                    // into Reconnect, and Reconnect is gated on the provider being Ok.
                    ActualState = ActualState.ConnectionError;
                    break;
            }
        }

        private void StartPlayback()
        {
            var mediaServerInformation = new MediaServerInformation(Camera.SerialNumber, (ImageIndex)Camera.VideoSourceIndex);
            // For example, a clip from T to T plus 30 minutes with Position at 5 minutes gives a
            // 30-minute duration and a 5-minute start offset.
            var clipDuration = recordingClip.RecordingStopTime - recordingClip.RecordingStartTime;
            var playbackConfiguration = new PlaybackConfiguration(recordingClip.RecordingId, recordingClip.Recording.Device, recordingClip.Recording.DiskId, recordingClip.RecordingStartTime, clipDuration, Position);
            // Each start gets a new Guid identifier, which Connect later puts into the playback
            // URL; the callback passed here does nothing.
            var newConnectionPoint = new PlaybackConnectionPoint(mediaServerInformation, Guid.NewGuid(), m => { }, playbackConfiguration, GetCurrentFrameRateLimit(SpeedRatio), recordingClip.Recording.FrameRate);
            // Status listening and session registration happen before the point becomes current
            // under the lock.
            statusControlViewModel.StartListening(newConnectionPoint);
            streamingSessionService.RegisterConnectionPoint(newConnectionPoint);
            log.Debug("Starting playback for camera: {0}, with ConnectionPoint: {1}, isPlaybackThumbnail = {2}", Camera, newConnectionPoint, isPlaybackThumbnail);

            lock (syncRoot)
            {
                // A fresh cancellation source is what allows Reconnect to schedule attempts for
                // this playback.
                reconnectCancellation = new CancellationTokenSource();
                connectionPoint = newConnectionPoint;
            }

            Connect();
        }

        private double GetCurrentFrameRateLimit(double speedRate)
        {
            // A positive speed divides the base limit; for example, a base of 30 gives 15 at speed
            // 2 and 60 at speed 0.5. A speed of zero or below returns the base limit.
            var currentClipFramerateLimit = isPlaybackThumbnail ? frameRateLimitThumbnailPlayback.Value : frameRateLimitMainPlayback.Value;
            if (speedRate > 0)
            {
                return currentClipFramerateLimit / speedRate;
            }

            return currentClipFramerateLimit;
        }

        private async Task StopPlaybackAsync()
        {
            // Closes the telemetry timer that Connect or a Playing state opened.
            streamingTimerService.SendTelemetryAndDisposeTimer();
            log.Debug("Stopping playback for camera: {0}, with ConnectionPoint: {1}, isPlaybackThumbnail = {2}", Camera, connectionPoint, isPlaybackThumbnail);
            PlaybackConnectionPoint localConnectionPoint;
            // The cancellation and the connection point are swapped out together under the lock,
            // so a pending reconnect is aborted and a later Connect finds nothing to connect.
            lock (syncRoot)
            {
                if (reconnectCancellation != null)
                {
                    reconnectCancellation.Cancel();
                    reconnectCancellation = null;
                }

                localConnectionPoint = connectionPoint;
                connectionPoint = null;
            }

            ConnectionUrl = null;
            if (localConnectionPoint != null)
            {
                statusControlViewModel.StopListening();
                // Unregistration runs five seconds later without being awaited. An
                // ObjectDisposedException during that wait is logged instead of faulting.
                TaskBuilder.Delay(TimeSpan.FromSeconds(5))
                    .Then(() => streamingSessionService.UnregisterConnectionPoint(localConnectionPoint))
                    .Catch()
                    .Exception<ObjectDisposedException>(e => log.Debug("Application probably closing when calling UnregisterConnectionPoint: {0}", e))
                    .FailOnFaulted();
            }

            // The 500 ms wait happens even when nothing was playing, so callers such as
            // StopAndStartPlaybackAsync continue only after it.
            await delayService.WaitAsync(TimeSpan.FromMilliseconds(500));
        }

        private void Connect()
        {
            lock (syncRoot)
            {
                // Nothing happens when playback is stopped, so a reconnect that fires after a stop
                // is harmless.
                if (connectionPoint != null)
                {
                    log.Debug("Before connecting playback. Old URL: {0}", ConnectionUrl);

                    // This extra Stop before connecting seems to make this more resilient against
                    // coming out of suspend in the middle of a playback. On may slower computers
                    // we have seen strange lingering EpsonWrapper windows after resuming from suspend.
                    // Note we do not set ActualState to Stopped, because this causes a lot of
                    // unintended behavior when pausing and resuming playback around suspend.
                    ConnectionUrl = null;
                    // The request passes through NoChange and then follows the playback service's
                    // current state, so the bound element gets Play or Pause for the new
                    // connection.
                    RequestedState = RequestedState.NoChange;

                    RequestedState = playbackService.CurrentState == PlaybackState.Playing
                        ? RequestedState.Play
                        : RequestedState.Pause;

                    // The URL combines the connection point identifier with the current Position,
                    // so a reconnect resumes where playback last was.
                    ConnectionUrl = urlBuilder.CreatePlaybackUrl(
                        connectionPoint.Identifier,
                        Position);
                    log.Info("Connecting playback with new URL: {0}", ConnectionUrl);
                    // Each connect opens a new playback telemetry timer.
                    streamingTimerService.CreateTimer(StreamType.Playback, null);
                }
            }
        }

        private void Reconnect()
        {
            // TELVONEX-13162 RTSP playback connections are being constantly created. Needed a source-guard
            // against starting playback if the device is not ok anymore.
            if (deviceStatusService.GetStatus((SerialNumber)recordedVideoProvider) != DeviceStatus.Ok)
            {
                log.Info($"Connection status is not Ok. Ignoring playback reconnect on: {Camera}");
                return;
            }

            CancellationTokenSource localReconnectCancellation;
            lock (syncRoot)
            {
                // A reconnect is scheduled only while playback is started and none is already
                // pending.
                if (reconnectCancellation == null || isReconnecting)
                {
                    log.Debug("Ignoring reconnect request. Is reconnecting: {0}", isReconnecting);
                    return;
                }

                isReconnecting = true;
                localReconnectCancellation = reconnectCancellation;
            }

            // The wait comes from the reconnection timer, and the token lets StopPlaybackAsync
            // abort it. Either way the pending flag is cleared. The flag is cleared before
            // Connect, so an error reported during the connect can schedule the next attempt.
            TaskBuilder.Delay(reconnectionTimer.NextReconnectionInterval(), localReconnectCancellation.Token)
                .Then(() =>
                {
                    lock (syncRoot)
                    {
                        isReconnecting = false;
                    }

                    Connect();
                })
                .Canceled(() =>
                {
                    lock (syncRoot)
                    {
                        isReconnecting = false;
                    }
                })
                .FailOnFaulted();
        }

        private void CheckErrorState()
        {
            if (IsStreamError)
            {
                log.Warn($"Stream error reported on camera: {Camera}");
                // The stream is asked to stop before a reconnect is scheduled; Connect later
                // replaces the URL and requested state.
                RequestedState = RequestedState.Stop;
                Reconnect();
            }
        }

        private void PlaybackStateChanged(object sender, EventArgs e)
        {
            var state = playbackService.CurrentState;

            // Maps the service's playback state onto the requested state. Playing opens a
            // telemetry timer and Paused or Stopped closes it. An unknown state is reported
            // through Asserter.Fail instead of throwing.
            switch (state)
            {
                case PlaybackState.Stopped:
                    streamingTimerService.SendTelemetryAndDisposeTimer();
                    RequestedState = RequestedState.Stop;
                    break;
                case PlaybackState.Playing:
                    streamingTimerService.CreateTimer(StreamType.Playback, null);
                    RequestedState = RequestedState.Play;
                    break;
                case PlaybackState.Paused:
                    streamingTimerService.SendTelemetryAndDisposeTimer();
                    RequestedState = RequestedState.Pause;
                    break;
                default:
                    Asserter.Fail("Unknown state: " + playbackService.CurrentState);
                    break;
            }
        }

        private void PowerModeChanged(object sender, PowerModeChangedEventArgs eventArgs)
        {
            // Suspend stops playback without awaiting, Resume starts it again from the current
            // Position, and all other power modes are ignored.
            if (eventArgs.Mode == PowerModes.Suspend)
            {
                StopPlaybackAsync().FailOnFaulted();
            }
            else if (eventArgs.Mode == PowerModes.Resume)
            {
                StartPlayback();
            }
        }
    }
}
