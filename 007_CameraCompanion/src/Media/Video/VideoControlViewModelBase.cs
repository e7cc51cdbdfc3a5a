/*
 * Runs one camera's live video view. On load it subscribes to name changes, device-status changes
 * and high-quality-over-TURN timeouts, then starts live view. Starting live view reads PTZ
 * capabilities, the tilt orientation and, when dewarping applies, the lens data. It then builds a
 * stream config, registers a LiveConnectionPoint with the streaming session service, and publishes
 * ConnectionUrl and RequestedState for the player to bind to. States reported back through the
 * ActualState setter drive the error flag, delayed reconnects and status reporting, while a
 * per-start session Guid guarded by syncRoot lets stale async results be dropped. Unload disposes
 * the subscriptions and stops streaming.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.Vapix;
using Telvonex.Vapix.Ptz;
using TelvonexVideoElementLib;
using ValleRa;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.LensParam;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.Ptz;
using CameraCompanion.Devices.Status;
using CameraCompanion.Media.Status;
using CameraCompanion.Media.StreamingSessions;
using CameraCompanion.Media.Streaming;
using CameraCompanion.Media.StreamProfiles;

namespace CameraCompanion.Media.Video
{
    /// <summary>
    /// Subclasses adjust behaviour through the virtual members: whether starting is allowed,
    /// whether TURN limits apply, how the stream config is built, and hooks for capabilities, data
    /// rate, dewarping and state transitions.
    /// </summary>
    internal abstract class VideoControlViewModelBase : ViewModelBase, IVideoControlViewModel
    {
        private readonly IStreamingSessionService streamingSessionService;
        private readonly IPtzCapabilitiesCache ptzCapabilitiesCache;
        private readonly ITiltOrientationService tiltOrientationService;
        private readonly IUrlBuilder urlBuilder;
        private readonly IReconnectionTimer reconnectionTimer;
        private readonly ITurnVideoTimeoutService turnVideoTimeoutService;
        private readonly INativeImageHeightCache nativeImageHeightCache;
        private readonly ILensProfileCache lensProfileCache;
        private readonly ICloudBridgeService cloudBridgeService;
        private readonly INameService nameService;
        private readonly IDeviceStatusService deviceStatusService;
        private readonly ILog log = Log.Create();
        /// <summary>
        /// Guards sessionId, reconnectCancellation, connectionPoint and streamingSessionError, and
        /// the whole body of Connect; C# lock is re-entrant, so StartConnection may call Connect
        /// while already holding it.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Serializes OnLoadedAsync and OnUnloadedAsync, so subscriptions are never set up and
        /// disposed at the same time.
        /// </summary>
        private readonly AsyncLock loadingLock = new AsyncLock();

        /// <summary>
        /// The currently registered connection point; RegisterConnectionPoint replaces it, while
        /// StopLiveView and SwitchToLowQualityAsync clear it.
        /// </summary>
        private LiveConnectionPoint connectionPoint;
        /// <summary>
        /// Created on each start; its token cancels pending reconnect delays, and a null value
        /// makes Reconnect give up.
        /// </summary>
        private CancellationTokenSource reconnectCancellation;
        /// <summary>
        /// Identifies the latest start; StopLiveView sets it to Guid.Empty, so every start whose
        /// Guid no longer matches discards its results.
        /// </summary>
        private Guid sessionId;
        /// <summary>
        /// Latest known device status; Connect and Reconnect check it before doing anything.
        /// </summary>
        private DeviceStatus deviceStatus;
        private IDisposable deviceStatusSubscription;
        private IDisposable nameChangeSubscription;
        /// <summary>
        /// Last session error reported for the current connection point, read when a
        /// connection-type error state arrives.
        /// </summary>
        private StreamingSessionError streamingSessionError;

        protected VideoControlViewModelBase(
            VideoControlViewModelParameters parameters,
            IStreamingSessionService streamingSessionService,
            IPtzCapabilitiesCache ptzCapabilitiesCache,
            ITiltOrientationService tiltOrientationService,
            ICameraStatusControlViewModel cameraStatusControlViewModel,
            IUrlBuilder urlBuilder,
            IDefaultStreamProfileService defaultStreamProfileService,
            IReconnectionTimer reconnectionTimer,
            IDeviceStatusService deviceStatusService,
            ITurnVideoTimeoutService turnVideoTimeoutService,
            INativeImageHeightCache nativeImageHeightCache,
            ILensProfileCache lensProfileCache,
            ICloudBridgeService cloudBridgeService,
            INameService nameService)
        {
            Parameter.RequiresNotNull(parameters);

            this.streamingSessionService = streamingSessionService;
            this.ptzCapabilitiesCache = ptzCapabilitiesCache;
            this.tiltOrientationService = tiltOrientationService;
            this.urlBuilder = urlBuilder;
            this.reconnectionTimer = reconnectionTimer;
            this.turnVideoTimeoutService = turnVideoTimeoutService;
            this.nativeImageHeightCache = nativeImageHeightCache;
            this.lensProfileCache = lensProfileCache;
            this.cloudBridgeService = cloudBridgeService;
            this.nameService = nameService;
            this.deviceStatusService = deviceStatusService;
            this.Camera = parameters.Camera;
            this.CameraStatusControlViewModel = cameraStatusControlViewModel;
            this.DefaultStreamProfileService = defaultStreamProfileService;
            this.StreamProfileQuality = parameters.Quality;
            this.VideoTransformationMatrix = Matrix.Identity;

            // Read here so Connect and Reconnect have a status before OnLoadedAsync subscribes to
            // changes.
            deviceStatus = deviceStatusService.GetStatus(Camera.SerialNumber);
            CameraName = nameService.GetNameOrEmpty(Camera.Id);
        }

        public string CameraName
        {
            get => Get<string>();
            private set => Set(value);
        }

        /// <summary>
        /// Reading reflects only the requested state. Setting true starts only when
        /// IsAllowedToStart; false, or true while not allowed, stops. The start is fire-and-forget,
        /// with faults routed through FailOnFaulted.
        /// </summary>
        public bool IsStreamingEnabled
        {
            get => RequestedState == RequestedState.Play;
            set
            {
                if (value && IsAllowedToStart)
                {
                    StartLiveViewAsync().FailOnFaulted();
                }
                else
                {
                    StopLiveView();
                }
            }
        }

        public Cameras.Camera Camera { get; }

        public RequestedState RequestedState
        {
            get => Get<RequestedState>();
            set => Set(value);
        }

        public Size Resolution
        {
            get => Get<Size>();
            set => Set(value);
        }

        /// <summary>
        /// All comparisons below use the old state, because Set has not run yet. Equal values are
        /// ignored, so a repeated report never schedules a second reconnect, and Playing is refused
        /// outright when starting is not allowed.
        /// </summary>
        public ActualState ActualState
        {
            get => Get<ActualState>();
            set
            {
                if (ActualState == value)
                {
                    return;
                }

                if (value == ActualState.Playing && !IsAllowedToStart)
                {
                    return;
                }

                // Example: Connecting to Playing calls HandleChangeToPlayingStatus, while Playing
                // to ConnectionError calls HandleStreamNotConnecting.
                if (value == ActualState.Playing && ActualState == ActualState.Connecting)
                {
                    HandleChangeToPlayingStatus();
                }
                else if (value != ActualState.Connecting && ActualState != ActualState.None)
                {
                    HandleStreamNotConnecting();
                }

                // The first Stopped after None, for instance a stop before anything ever played,
                // is stored without reporting status or running HandleStatusChange.
                if (value == ActualState.Stopped && ActualState == ActualState.None)
                {
                    Set(value);
                    return;
                }

                Set(value);
                CameraStatusControlViewModel.ReportVideoControlStatus(value);
                HandleStatusChange();
            }
        }

        public bool HasStreamingError
        {
            get => Get<bool>();
            set => Set(value);
        }

        public Uri ConnectionUrl
        {
            get => Get<Uri>();
            private set => Set(value);
        }

        public int Volume
        {
            get => Get<int>();
            set => Set(value);
        }

        public H264QualityMode QualityMode
        {
            get => Get<H264QualityMode>();
            set => Set(value);
        }

        public bool HasAudio
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// The hook fires only when the new transform differs from the old one by Equals, so
        /// setting the same transform twice is silent.
        /// </summary>
        public IDewarpingTransform DewarpTransform
        {
            get => Get<IDewarpingTransform>();
            set
            {
                var oldTransform = DewarpTransform;
                Set(value);
                if (!Equals(oldTransform, value))
                {
                    OnDewarpTransformChanged(value);
                }
            }
        }

        public bool ReuseControl
        {
            get => Get<bool>();
            set => Set(value);
        }

        public Matrix VideoTransformationMatrix
        {
            get => Get<Matrix>();
            private set => Set(value);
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

        public ICameraStatusControlViewModel CameraStatusControlViewModel { get; }

        public TiltOrientation TiltOrientation
        {
            get => Get<TiltOrientation>();
            set
            {
                // Raises change for every property, which also covers IsDewarpEffectSupported
                // because it derives from this value.
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsDewarpEffectSupported => TiltOrientation != TiltOrientation.NotApplicable;

        protected IDefaultStreamProfileService DefaultStreamProfileService { get; }

        protected bool AudioDisabled { get; set; }

        /// <summary>
        /// When a subclass returns false, starting is skipped and ActualState can never become
        /// Playing.
        /// </summary>
        protected virtual bool IsAllowedToStart => true;

        /// <summary>
        /// While true, the TURN timeout service is never consulted and no high-quality countdown is
        /// started.
        /// </summary>
        protected virtual bool AllowUnlimitedStreamingOverTurn => true;

        protected StreamProfileQuality StreamProfileQuality { get; }

        public override async Task OnLoadedAsync()
        {
            using (await loadingLock.LockAsync())
            {
                // Only name updates for this camera's Id change CameraName.
                nameChangeSubscription = nameService.CameraNameObservable
                    .Where(n => n.CameraId == Camera.Id)
                    .Subscribe(n => CameraName = n.Name);

                // Only status changes for this camera's serial number are handled, each one
                // fire-and-forget.
                deviceStatusSubscription = deviceStatusService.StatusChanged
                    .Where(status => status.SerialNumber == Camera.SerialNumber).Subscribe(
                        status => HandleConnectionStatusUpdatedAsync(status).FailOnFaulted());

                turnVideoTimeoutService.HighQualityTimeout += OnHighQualityTimeout;
                streamingSessionService.SessionErrorOccurred += StreamingSessionServiceSessionErrorOccurred;

                log.Info("Loaded: Starting live view for {0}", Camera);
                // Re-read because the status may have changed between construction and load.
                deviceStatus = deviceStatusService.GetStatus(Camera.SerialNumber);
                if (IsAllowedToStart)
                {
                    // A control that is already playing, for example after a reload, is not
                    // started again.
                    if (ActualState != ActualState.Playing)
                    {
                        if (deviceStatus == DeviceStatus.NoContact)
                        {
                            CameraStatusControlViewModel.ReportNoContact();
                        }
                        else
                        {
                            CameraStatusControlViewModel.ReportConnecting();
                        }

                        await StartLiveViewAsync();
                    }
                }
                else
                {
                    CameraStatusControlViewModel.ReportNoStreamingAllowed();
                }
            }
        }

        public override async Task OnUnloadedAsync()
        {
            using (await loadingLock.LockAsync())
            {
                deviceStatusSubscription?.Dispose();
                nameChangeSubscription?.Dispose();
                reconnectCancellation?.Dispose();
                reconnectCancellation = null;
                log.Info("Unloaded: Stopping live view for {0}", Camera);
                // Setting false always routes to StopLiveView, which unregisters the connection
                // point and reports Stopped.
                IsStreamingEnabled = false;
                turnVideoTimeoutService.HighQualityTimeout -= OnHighQualityTimeout;
                streamingSessionService.SessionErrorOccurred -= StreamingSessionServiceSessionErrorOccurred;
            }
        }

        protected virtual void OnDewarpTransformChanged(IDewarpingTransform dewarpingTransform)
        { }

        protected virtual void NotifyCapabilitiesUpdated(PtzCapabilities ptzCapabilities)
        { }

        /// <summary>
        /// Each await below is followed by a session check under syncRoot, so a stop or a newer
        /// start during the awaits discards this start's results. Only CameraRemovedException and
        /// VapixException are handled here; any other exception reaches the caller.
        /// </summary>
        protected async Task StartLiveViewAsync()
        {
            using (Log.CreateDisposableContext())
            {
                // Connecting counts as busy, so a second start while one is in flight returns at
                // once.
                if (ActualState == ActualState.Playing || ActualState == ActualState.Connecting)
                {
                    Log.Info($"Aborting connect to live view due to actual state {ActualState}");
                    return;
                }

                Log.Debug("Start LiveView for camera: {0}", Camera.SerialNumber);

                var currentSessionId = Guid.NewGuid();
                // A new Guid invalidates any start still awaiting, and the new token source backs
                // reconnect delays for this session.
                lock (syncRoot)
                {
                    sessionId = currentSessionId;
                    reconnectCancellation = new CancellationTokenSource();
                }

                try
                {
                    var ptzCapabilities = await ptzCapabilitiesCache.GetPtzCapabilitiesAsync(Camera.Id);
                    TiltOrientation = await tiltOrientationService.GetAsync(Camera.SerialNumber, CancellationToken.None);

                    // Native image height and lens profile are fetched only when the tilt
                    // orientation is not NotApplicable.
                    if (IsDewarpEffectSupported)
                    {
                        NativeImageHeight =
                            await nativeImageHeightCache.GetNativeImageHeightAsync(Camera.SerialNumber);
                        var lensProfile = await lensProfileCache.GetLensProfileAsync(Camera.SerialNumber);
                        LensProfile = lensProfile.Vector;
                    }

                    lock (syncRoot)
                    {
                        if (currentSessionId == sessionId)
                        {
                            NotifyCapabilitiesUpdated(ptzCapabilities);
                        }
                    }

                    var liveViewConfig = await GetLiveViewConfigAsync();

                    // The connection is only made if no stop or newer start happened while the
                    // config was being built.
                    lock (syncRoot)
                    {
                        if (currentSessionId == sessionId)
                        {
                            StartConnection(liveViewConfig);
                        }
                    }
                }
                catch (CameraRemovedException ex)
                {
                    lock (syncRoot)
                    {
                        if (currentSessionId == sessionId)
                        {
                            Log.Warn($"Camera removed: {ex}");
                            CameraStatusControlViewModel.ReportCameraRemoved();
                        }
                    }
                }
                catch (VapixException ex)
                {
                    lock (syncRoot)
                    {
                        if (currentSessionId == sessionId)
                        {
                            // Wrong credentials are reported separately; any other VapixException
                            // is reported as no contact.
                            switch (ex)
                            {
                                case InvalidCredentialsException _:
                                    CameraStatusControlViewModel.ReportInvalidCredentials();
                                    break;
                                default:
                                    CameraStatusControlViewModel.ReportNoContact();
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cancels pending reconnect delays and clears the session, so in-flight starts drop their
        /// results. The connection point is taken out under the lock but unregistered outside it.
        /// The final Stopped goes through the ActualState setter, which resets the reconnection
        /// timer unless the old state was None or already Stopped.
        /// </summary>
        protected void StopLiveView()
        {
            LiveConnectionPoint liveConnectionPoint;
            lock (syncRoot)
            {
                if (reconnectCancellation != null)
                {
                    reconnectCancellation.Cancel();
                    reconnectCancellation.Dispose();
                    reconnectCancellation = null;
                }

                sessionId = Guid.Empty;
                liveConnectionPoint = connectionPoint;
                connectionPoint = null;
            }

            Log.Debug($"Stop live view called for connection point {liveConnectionPoint}");
            // Clearing the URL detaches the player even when no connection point was registered.
            ConnectionUrl = null;
            if (liveConnectionPoint != null)
            {
                CameraStatusControlViewModel.StopListening();
                streamingSessionService.UnregisterConnectionPoint(liveConnectionPoint);
            }

            ActualState = ActualState.Stopped;
        }

        /// <summary>
        /// The requested quality is first reduced by the TURN rules before the profile is chosen.
        /// </summary>
        protected virtual Task<LiveViewConfig> GetLiveViewConfigAsync() =>
            GetLiveViewConfigAsync(GetAllowedStreamProfileQuality(StreamProfileQuality));

        /// <summary>
        /// The profile name comes from the default stream profile service, keyed by quality, serial
        /// number and video source index; the same index is cast to the image index.
        /// </summary>
        protected virtual Task<LiveViewConfig> GetLiveViewConfigAsync(StreamProfileQuality streamProfileQuality) =>
            Task.FromResult(new LiveViewConfig(new LiveMediaConfiguration(
                DefaultStreamProfileService.GetDefaultProfileName(
                    streamProfileQuality,
                    Camera.SerialNumber,
                    Camera.VideoSourceIndex), AudioDisabled), (LiveView.ImageIndex)Camera.VideoSourceIndex));

        /// <summary>
        /// Pairs the media configuration with the image index used to address the media server; a
        /// null media configuration is rejected.
        /// </summary>
        protected class LiveViewConfig
        {
            public LiveViewConfig(Streaming.ILiveMediaConfiguration liveMediaConfiguration, LiveView.ImageIndex imageIndex)
            {
                Parameter.RequiresNotNull(liveMediaConfiguration);
                LiveMediaConfiguration = liveMediaConfiguration;
                ImageIndex = imageIndex;
            }

            public Streaming.ILiveMediaConfiguration LiveMediaConfiguration { get; }

            public LiveView.ImageIndex ImageIndex { get; }
        }

        protected virtual void UpdateDataRate(DataRate dataRate)
        {
        }

        protected virtual void HandleChangeToPlayingStatus()
        { }

        protected virtual void HandleStreamNotConnecting()
        { }

        /// <summary>
        /// Example: with High requested, AllowUnlimitedStreamingOverTurn false and
        /// IsHighQualityAllowed false, the result is Low. Low is always returned when Low is
        /// requested.
        /// </summary>
        private StreamProfileQuality GetAllowedStreamProfileQuality(StreamProfileQuality requestedQuality)
        {
            var allowedToStayOnHighQuality = AllowUnlimitedStreamingOverTurn || turnVideoTimeoutService.IsHighQualityAllowed(Camera.Id);
            return requestedQuality == StreamProfileQuality.High && allowedToStayOnHighQuality
                ? StreamProfileQuality.High
                : StreamProfileQuality.Low;
        }

        private void StreamingSessionServiceSessionErrorOccurred(object sender, StreamingSessionErrorEventArgs e)
        {
            lock (syncRoot)
            {
                // Errors raised for any other connection point, such as one already replaced, are
                // ignored.
                if (e.ConnectionPoint == connectionPoint)
                {
                    streamingSessionError = e.Error;
                }
            }
        }

        /// <summary>
        /// Maps each new state to the error flag and to whether a reconnect is scheduled or the
        /// reconnection timer is reset.
        /// </summary>
        private void HandleStatusChange()
        {
            log.Debug("Connection status reported: {0}", ActualState);
            switch (ActualState)
            {
                case ActualState.None:
                case ActualState.NoContact:
                    HasStreamingError = false;
                    break;

                // Stable states reset the reconnection timer, so the next failure starts again
                // from the timer's first interval.
                case ActualState.Stopped:
                case ActualState.Paused:
                case ActualState.Playing:
                    HasStreamingError = false;
                    reconnectionTimer.Reset();
                    break;

                // Media-side failures reconnect without showing an error.
                case ActualState.DecoderError:
                case ActualState.RenderingError:
                case ActualState.MediaComponentError:
                case ActualState.MediaEnded:
                    HasStreamingError = false;
                    Reconnect();
                    break;

                case ActualState.NotReady:
                case ActualState.NoAudioHardware:
                case ActualState.ConnectionError:
                    // Example: ConnectionError with a last session error of Unknown sets the error
                    // flag and schedules a reconnect; any other session error only reconnects.
                    HasStreamingError = streamingSessionError == StreamingSessionError.Unknown;
                    Reconnect();
                    break;
                case ActualState.Connecting:
                    break;
                default:
                    Asserter.Fail("Unknown state: " + ActualState);
                    break;
            }
        }

        private async Task HandleConnectionStatusUpdatedAsync(DeviceStatusChangedNotification deviceStatusChangedNotification)
        {
            // Stored before any state change, because the Reconnect triggered by a state change
            // reads it. For example, a status other than Ok, NoContact or InMaintenance sets
            // ConnectionError, but Reconnect then returns because the status is not Ok.
            deviceStatus = deviceStatusChangedNotification.Status;
            switch (deviceStatus)
            {
                case DeviceStatus.Ok:
                    // Runs on the thread pool, and only acts if a connection point is already
                    // registered.
                    await Task.Run(() => Connect(true));
                    break;
                case DeviceStatus.NoContact:
                    ActualState = ActualState.NoContact;
                    break;
                case DeviceStatus.InMaintenance:
                    break;
                default:
                    ActualState = ActualState.ConnectionError;
                    break;
            }
        }

        /// <summary>
        /// Each connection point gets a fresh Guid identifier and the callbacks for the video
        /// transformation matrix and the data rate. It replaces any previous point, the camera
        /// status view model starts listening on it, and Connect then publishes its URL.
        /// </summary>
        private void StartConnection(LiveViewConfig liveViewConfig)
        {
            Log.Trace($@"{nameof(StartConnection)} called for {Camera}");
            var liveConnectionPoint = new LiveConnectionPoint(
                new MediaServerInformation(Camera.SerialNumber, liveViewConfig.ImageIndex),
                Guid.NewGuid(),
                SetTransformationMatrix,
                UpdateDataRate,
                liveViewConfig.LiveMediaConfiguration);
            RegisterConnectionPoint(liveConnectionPoint);

            // Passes the field, which RegisterConnectionPoint has just set to the new point.
            CameraStatusControlViewModel.StartListening(connectionPoint);

            Connect();
        }

        private void RegisterConnectionPoint(LiveConnectionPoint newConnectionPoint)
        {
            Log.Trace($@"Registering connection point for {Camera}");
            // The new point is registered before the old one is unregistered, and the field swap
            // happens under the lock.
            streamingSessionService.RegisterConnectionPoint(newConnectionPoint);

            lock (syncRoot)
            {
                if (connectionPoint != null)
                {
                    streamingSessionService.UnregisterConnectionPoint(connectionPoint);
                }

                connectionPoint = newConnectionPoint;
            }

            Log.Debug($"Registered connection point {newConnectionPoint} for {Camera}");
        }

        private void SetTransformationMatrix(VideoInformation videoInformation)
        {
            var item = videoInformation.VideoTransformationMatrix.ToList();
            // Uses list items 0, 1, 3 and 4 as M11, M12, M21 and M22 and items 6 and 7 as the
            // offsets, negating M12 and M21. For example, [a,b,_,c,d,_,x,y,...] gives
            // Matrix(a,-b,-c,d,x,y). The list needs at least eight items.
            VideoTransformationMatrix = new Matrix(item[0], -item[1], -item[3], item[4], item[6], item[7]);
        }

        private void Connect(bool resetConnectionUrl = false)
        {
            lock (syncRoot)
            {
                // With no contact or an unknown status nothing is published; a later Ok status
                // calls Connect again.
                if (deviceStatus == DeviceStatus.NoContact || deviceStatus == DeviceStatus.Unknown)
                {
                    Log.Info($"Aborting connect to live view due to device status being {deviceStatus}");
                    return;
                }

                var currentConnectionPoint = connectionPoint;
                if (currentConnectionPoint != null)
                {
                    log.Info($"Connecting live view for {Camera}");
                    if (resetConnectionUrl)
                    {
                        // Passing through null makes the property change even when the rebuilt URL
                        // equals the old one.
                        ConnectionUrl = null;
                    }

                    ConnectionUrl = urlBuilder.CreateLiveUrl(currentConnectionPoint.Identifier);
                    RequestedState = RequestedState.Play;
                }

                // The countdown starts only when TURN limits apply and the effective quality is
                // High.
                if (!AllowUnlimitedStreamingOverTurn)
                {
                    if (GetAllowedStreamProfileQuality(StreamProfileQuality) == StreamProfileQuality.High)
                    {
                        turnVideoTimeoutService.StartCountdown(Camera);
                    }
                }
            }
        }

        /// <summary>
        /// Only runs while the device is Ok and a session is active. It waits the interval from
        /// reconnectionTimer, then calls Connect(true); when StopLiveView cancels the token, the
        /// cancellation is swallowed.
        /// </summary>
        private void Reconnect()
        {
            if (deviceStatus != DeviceStatus.Ok)
            {
                return;
            }

            CancellationToken cancellationToken;
            lock (syncRoot)
            {
                if (reconnectCancellation == null)
                {
                    Log.Warn("reconnectionCancellation is null while trying to reconnect");
                    return;
                }

                cancellationToken = reconnectCancellation.Token;
            }

            ReuseControl = true;
            Task
                .Delay(reconnectionTimer.NextReconnectionInterval(), cancellationToken)
                .Then(() => Connect(true))
                .Canceled(() => { });
        }

        private void OnHighQualityTimeout(object sender, HighQualityTimeoutEventArgs e)
        {
            // Bridges the synchronous event to the async handler, with faults routed through
            // FailOnFaulted.
            HandleOnHighQualityTimeoutAsync(e).FailOnFaulted();
        }

        private async Task HandleOnHighQualityTimeoutAsync(HighQualityTimeoutEventArgs e)
        {
            var switchQuality = await ShouldSwitchQualityAsync(e.CameraId);
            if (!switchQuality)
            {
                return;
            }

            Log.Info("High quality video over TURN timed out for camera: {0}", Camera);
            // Connecting skips HandleStreamNotConnecting and makes HandleStatusChange a no-op, and
            // the later Playing report then runs HandleChangeToPlayingStatus.
            ActualState = ActualState.Connecting;
            await SwitchToLowQualityAsync();
        }

        /// <summary>
        /// Keeps ReuseControl true during the swap and restores its earlier value afterwards. The
        /// session Guid is unchanged, so this reconnect stays within the current session.
        /// </summary>
        private async Task SwitchToLowQualityAsync()
        {
            var revertToPrevReuseState = ReuseControl;
            ReuseControl = true;
            lock (syncRoot)
            {
                if (connectionPoint != null)
                {
                    streamingSessionService.UnregisterConnectionPoint(connectionPoint);
                    connectionPoint = null;
                }
            }

            var liveViewConfig = await GetLiveViewConfigAsync(StreamProfileQuality.Low);
            // Always Low here, regardless of StreamProfileQuality and the TURN rules.
            StartConnection(liveViewConfig);
            ReuseControl = revertToPrevReuseState;
        }

        /// <summary>
        /// Returns true only if the event is for this camera, the camera appears in the cloud
        /// bridge configurations, its mode is Turn, the video is Playing and the requested quality
        /// is High. Example: Playing at High over a non-Turn mode returns false.
        /// </summary>
        private async Task<bool> ShouldSwitchQualityAsync(CameraId cameraId)
        {
            if (cameraId != Camera.Id)
            {
                return false;
            }

            var cloudBridgeStatus = (await cloudBridgeService.GetDeviceConfigurationsAsync(CancellationToken.None))
                .FirstOrDefault(c => c.SerialNumber == Camera.SerialNumber);

            if (cloudBridgeStatus is null)
            {
                return false;
            }

            if (cloudBridgeStatus.CommunicationMode != global::NorraRia.CloudBridge.Configuration.CommunicationModeStatus.Turn)
            {          
                Log.Debug(string.Format(
                    System.Globalization.CultureInfo.InvariantCulture,
                    "Not switching to Low Quality, communication mode was: {0} for {1}", cloudBridgeStatus.CommunicationMode, cloudBridgeStatus.SerialNumber));
                return false;
            }

            Log.Debug(string.Format(
                    System.Globalization.CultureInfo.InvariantCulture,
                    "Communication mode is Turn, checking if timeout should happen. ActualState: {0}, StreamProfileQuality: {1}", ActualState, StreamProfileQuality));
            return ActualState == ActualState.Playing && StreamProfileQuality == StreamProfileQuality.High;
        }
    }
}
