/*
 * Wraps a native video element in a WPF control so bindings can drive a camera or recorded stream
 * by setting dependency properties. Changing ConnectionUrl starts an asynchronous open through
 * OpenVideo and VideoOpened, and any failure is routed through HandleErrorState. RequestedState is
 * a one-shot command: it is carried out either at once when connected or after the open completes,
 * and it is then reset to NoChange. While the video plays, a dispatcher timer copies the element's
 * position back into Position, and the ignorePositionUpdates flag keeps that copy from seeking the
 * element. Each time a stream opens, a COM dewarping transform is fetched, and it is released when
 * the next stream opens or the control unloads.
 */
using CameraCompanion.Media.Recorded;
using CameraCompanion.Media.Snapshot;
using CameraCompanion.Media.Video.Private;
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using TelvonexVideoElementLib;
using ValleRa;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Common.DependencyInjection;
using Common.Settings;

namespace CameraCompanion.Media.Video
{
    public partial class VideoControl : ICameraControl, IControlThumbnailSaver
    {
        #region Dependency properties

        /// <summary>
        /// Each change runs ChangeVideoState, so writing a value acts as a command. Because the
        /// value is reset to NoChange after use, asking for the same state again still counts as a
        /// change.
        /// </summary>
        private static readonly DependencyProperty RequestedStateProperty =
            DependencyProperty.Register(nameof(RequestedState), typeof(RequestedState), typeof(VideoControl),
                new PropertyMetadata(RequestedStatePropertyChanged));

        /// <summary>
        /// Pushed straight into the element's UseDewarpingTransform. OpenVideo re-reads the binding
        /// before each open so the element has the current choice.
        /// </summary>
        private static readonly DependencyProperty IsDewarpSupportedProperty =
            DependencyProperty.Register(nameof(IsDewarpSupported), typeof(bool), typeof(VideoControl),
                new PropertyMetadata(IsDewarpSupportedPropertyChanged));

        private static readonly DependencyProperty ActualStateProperty =
            DependencyProperty.Register(nameof(ActualState), typeof(ActualState), typeof(VideoControl));

        /// <summary>
        /// A null value closes the stream, and any other value opens it, but only once the control
        /// is loaded and in a presentation source.
        /// </summary>
        private static readonly DependencyProperty ConnectionUrlProperty =
            DependencyProperty.Register(nameof(ConnectionUrl), typeof(Uri), typeof(VideoControl),
                new PropertyMetadata(ConnectionUrlPropertyChanged));

        // By default, resize to fill with unbounded width and height (stretch to fill the "host" control size).
        private static readonly DependencyProperty StretchDirectionProperty =
            DependencyProperty.Register(nameof(StretchDirection), typeof(StretchDirection), typeof(VideoControl),
                new PropertyMetadata(StretchDirection.Both));

        /// <summary>
        /// Written both by callers, to seek, and by UpdatePosition, to report progress; the change
        /// callback tells the two apart by the ignorePositionUpdates flag.
        /// </summary>
        private static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register(nameof(Position), typeof(TimeSpan), typeof(VideoControl),
                new PropertyMetadata(PositionPropertyChanged));

        /// <summary>
        /// With no value, the position timer is never started, so Position changes only on Pause or
        /// Stop.
        /// </summary>
        private static readonly DependencyProperty PositionUpdateIntervalProperty =
            DependencyProperty.Register(nameof(PositionUpdateInterval), typeof(TimeSpan?), typeof(VideoControl));

        /// <summary>
        /// Set when the graph reports the camera was removed and cleared at the start of each
        /// OpenVideo.
        /// </summary>
        private static readonly DependencyProperty IsStreamErrorProperty =
            DependencyProperty.Register(nameof(IsStreamError), typeof(bool), typeof(VideoControl),
                new UIPropertyMetadata(false));

        private static readonly DependencyProperty ReuseControlProperty =
            DependencyProperty.Register(nameof(ReuseControl), typeof(bool), typeof(VideoControl),
                new PropertyMetadata(ReuseControlPropertyChanged));

        /// <summary>
        /// Applied to the element only while playing; otherwise it is kept and applied on the next
        /// Play.
        /// </summary>
        private static readonly DependencyProperty SpeedRatioProperty =
            DependencyProperty.Register(nameof(SpeedRatio), typeof(double), typeof(VideoControl),
                new PropertyMetadata(SpeedRatioPropertyChanged));

        /// <summary>
        /// The default of -1 is never pushed to the element, because change callbacks run only on
        /// actual changes.
        /// </summary>
        private static readonly DependencyProperty VolumeProperty =
            DependencyProperty.Register(nameof(Volume), typeof(int), typeof(VideoControl),
                new PropertyMetadata(-1, VolumePropertyChanged));

        private static readonly DependencyProperty QualityModeProperty =
            DependencyProperty.Register(nameof(QualityMode), typeof(H264QualityMode), typeof(VideoControl),
                new PropertyMetadata(QualityModeChanged));

        private static readonly DependencyProperty UseHardwareDecodingProperty =
            DependencyProperty.Register(nameof(UseHardwareDecoding), typeof(bool), typeof(VideoControl),
                new PropertyMetadata(UseHardwareDecodingPropertyChanged));

        private static readonly DependencyProperty AdapterIdProperty =
            DependencyProperty.Register(nameof(AdapterId), typeof(uint), typeof(VideoControl),
                new PropertyMetadata(AdapterIdPropertyChanged));

        /// <summary>
        /// Holds a runtime-callable wrapper for a COM object, which ReleaseDewarpTransform releases
        /// explicitly.
        /// </summary>
        private static readonly DependencyProperty DewarpTransformProperty =
            DependencyProperty.Register(nameof(DewarpTransform), typeof(IDewarpingTransform), typeof(VideoControl),
                new FrameworkPropertyMetadata());

        private static readonly DependencyProperty HasAudioProperty =
            DependencyProperty.Register(nameof(HasAudio), typeof(bool), typeof(VideoControl));

        private static readonly DependencyProperty ResolutionProperty =
            DependencyProperty.Register(nameof(Resolution), typeof(Size), typeof(VideoControl), new PropertyMetadata(new Size(0, 0)));

        /// <summary>
        /// Used as a pulse: the setter sets true and then false at once, so the change callback
        /// fires on each open.
        /// </summary>
        private static readonly DependencyProperty IsVideoStreamOpenedProperty =
            DependencyProperty.Register(nameof(IsVideoStreamOpened), typeof(bool), typeof(VideoControl), new FrameworkPropertyMetadata(VideoStreamOpenedChanged));

        #endregion Dependency properties

        /// <summary>
        /// Passed to the element once in the constructor.
        /// </summary>
        private const int DewarpOutputHeight = 768;
        private readonly ILog log = Log.Create();
        private readonly DispatcherTimer positionUpdateTimer;
        private readonly IVideoExceptionHandler videoExceptionHandler;
        private readonly IForceSoftwareRenderingSetting forceSoftwareRenderingSetting;
        /// <summary>
        /// Set only after EndOpen succeeds and cleared on a new URL or on close. It gates
        /// RequestedState handling and seeks.
        /// </summary>
        private bool isConnected;
        /// <summary>
        /// True only inside UpdatePosition, so writing the element's own position into Position
        /// does not seek the element.
        /// </summary>
        private bool ignorePositionUpdates;

        public VideoControl()
        {
            this.InitializeComponent();

            this.videoElement.DewarpOutputHeight = DewarpOutputHeight;

            // Software rendering is read from settings once per instance; HandleErrorState can
            // later force it on for this instance alone.
            this.forceSoftwareRenderingSetting = ServiceResolver.Resolve<IForceSoftwareRenderingSetting>();
            Log.Info("Force software rendering to {0}", this.forceSoftwareRenderingSetting.Value);
            this.videoElement.ForceSoftwareRendering = this.forceSoftwareRenderingSetting.Value;

            // Reads the static flag, so once any instance has hit NoAudioHardware, every control
            // built afterwards starts without audio.
            this.videoElement.RenderAudio = !ForceNoAudioHardware;

            // The Tick handler is attached on Loaded and detached on Unloaded, so a timer enabled
            // while unloaded updates nothing.
            this.positionUpdateTimer = new DispatcherTimer();
            this.videoExceptionHandler = ServiceResolver.Resolve<IVideoExceptionHandler>();
        }

        public IDewarpingTransform DewarpTransform
        {
            get => (IDewarpingTransform)this.GetValue(DewarpTransformProperty);
            set => this.SetValue(DewarpTransformProperty, value);
        }

        /// <summary>
        /// Static and shared by all instances; HandleErrorState sets it, and nothing in this class
        /// clears it.
        /// </summary>
        public static bool ForceNoAudioHardware { get; set; }

        public bool UseHardwareDecoding
        {
            get => (bool)this.GetValue(UseHardwareDecodingProperty);
            set => this.SetValue(UseHardwareDecodingProperty, value);
        }

        public uint AdapterId
        {
            get => (uint)this.GetValue(AdapterIdProperty);
            set => this.SetValue(AdapterIdProperty, value);
        }

        /// <summary>
        /// Not a dependency property; it reads and writes the element's strategy directly.
        /// </summary>
        public RenderHardwareStrategy RenderHardwareStrategy
        {
            get => this.videoElement.SelectedRenderHardwareStrategy;
            set => this.videoElement.SelectRenderHardwareStrategy(value);
        }

        public bool IsDewarpSupported
        {
            get => (bool)this.GetValue(IsDewarpSupportedProperty);
            set => this.SetValue(IsDewarpSupportedProperty, value);
        }

        public RequestedState RequestedState
        {
            get => (RequestedState)this.GetValue(RequestedStateProperty);
            set => this.SetValue(RequestedStateProperty, value);
        }

        public ActualState ActualState
        {
            get => (ActualState)this.GetValue(ActualStateProperty);
            set => this.SetValue(ActualStateProperty, value);
        }

        public bool IsStreamError
        {
            get => (bool)this.GetValue(IsStreamErrorProperty);
            set => this.SetValue(IsStreamErrorProperty, value);
        }

        public Uri ConnectionUrl
        {
            get => (Uri)this.GetValue(ConnectionUrlProperty);
            set => this.SetValue(ConnectionUrlProperty, value);
        }

        public StretchDirection StretchDirection
        {
            get => (StretchDirection)this.GetValue(StretchDirectionProperty);
            set => this.SetValue(StretchDirectionProperty, value);
        }

        public TimeSpan Position
        {
            get => (TimeSpan)this.GetValue(PositionProperty);
            set => this.SetValue(PositionProperty, value);
        }

        public TimeSpan? PositionUpdateInterval
        {
            get => (TimeSpan?)this.GetValue(PositionUpdateIntervalProperty);
            set => this.SetValue(PositionUpdateIntervalProperty, value);
        }

        public double SpeedRatio
        {
            get => (double)this.GetValue(SpeedRatioProperty);
            set => this.SetValue(SpeedRatioProperty, value);
        }

        public int Volume
        {
            get => (int)this.GetValue(VolumeProperty);
            set => this.SetValue(VolumeProperty, value);
        }

        public H264QualityMode QualityMode
        {
            get => (H264QualityMode)this.GetValue(QualityModeProperty);
            set => this.SetValue(QualityModeProperty, value);
        }

        public bool HasAudio
        {
            get => (bool)this.GetValue(HasAudioProperty);
            set => this.SetValue(HasAudioProperty, value);
        }

        public bool ReuseControl
        {
            get => (bool)this.GetValue(ReuseControlProperty);
            set => this.SetValue(ReuseControlProperty, value);
        }

        public double NaturalHeight => this.videoElement.NaturalHeight;
        public double NaturalWidth => this.videoElement.NaturalWidth;

        public Size Resolution
        {
            get => (Size)this.GetValue(ResolutionProperty);
            set => this.SetValue(ResolutionProperty, value);
        }

        /// <summary>
        /// Setting false re-enters the setter with false, which stops there; the callback reacts
        /// only to true.
        /// </summary>
        public bool IsVideoStreamOpened
        {
            get => (bool)this.GetValue(IsVideoStreamOpenedProperty);
            set
            {
                this.SetValue(IsVideoStreamOpenedProperty, value);

                if (value)
                {
                    this.IsVideoStreamOpened = false;
                }
            }
        }

        /// <summary>
        /// Each call queries the element anew, so callers get the transform that matches the
        /// current dewarping setting and stream.
        /// </summary>
        public Func<IDewarpingTransform> GetDewarpingTransformFunc => this.GetDewarpingTransform;

        /// <summary>
        /// The control saves its own picture, so it has no picture-in-picture window to save.
        /// </summary>
        IPipCameraWindow ICameraControl.PipCameraWindow => null;

        /// <summary>
        /// Saves the picture the control shows, at its size on screen.
        /// </summary>
        Task<bool> IControlThumbnailSaver.SaveThumbnail(string filePath)
        {
            // At 96 DPI one pixel equals one device-independent unit; a fractional size such as
            // 640.7 by 480.2 is truncated to 640 by 480.
            var picture = new RenderTargetBitmap((int)this.ActualWidth, (int)this.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            picture.Render(this);
            // A frozen bitmap can be read from other threads, which the asynchronous writer may
            // need.
            picture.Freeze();
            return ServiceResolver.Resolve<ISnapshotFileWriter>().SaveSnapshotAsync(picture, filePath);
        }

        /// <summary>
        /// Returns null when dewarping is off or the element gives a null pointer; otherwise it
        /// wraps the COM interface pointer as a managed object.
        /// </summary>
        private IDewarpingTransform GetDewarpingTransform()
        {
            if (!this.videoElement.UseDewarpingTransform)
            {
                return null;
            }

            IntPtr dewarpingTransformInterface = this.videoElement.GetDewarpingTransform();

            if (dewarpingTransformInterface == IntPtr.Zero)
            {
                Log.Warn("AVE was unable to provide a dewarping transform.");
                return null;
            }

            // The as cast yields null instead of throwing if the wrapped object does not support
            // the interface.
            return Marshal.GetObjectForIUnknown(dewarpingTransformInterface) as IDewarpingTransform;
        }

        private static void VolumePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var videoControl = (VideoControl)d;
            var volume = (int)e.NewValue;

            videoControl.videoElement.Volume = volume;
            // Zero both sets the volume and mutes, and any other value unmutes, so mute state
            // always follows the volume.
            videoControl.videoElement.IsMuted = volume == 0;
        }

        private static void IsDewarpSupportedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var isDewarpSupported = (bool)e.NewValue;
            ((VideoControl)d).videoElement.UseDewarpingTransform = isDewarpSupported;

            Log.Info("Is dewarp supported changed to: {0}", isDewarpSupported);
        }

        private static void QualityModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            => ((VideoControl)d).videoElement.TelvonexH264QualityMode = (H264QualityMode)e.NewValue;

        private static void SpeedRatioPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var videoControl = (VideoControl)d;
            var speedRatio = (double)e.NewValue;

            // The value stays in the property, and ChangeVideoState or VideoOpened copies it to
            // the element before Play.
            if (videoControl.ActualState == ActualState.Playing)
            {
                videoControl.log.Debug("Speed ratio changed to {0}", speedRatio);
                videoControl.videoElement.SpeedRatio = speedRatio;
            }
        }

        private static void AdapterIdPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VideoControl)d).videoElement.AdapterId = (uint)e.NewValue;
        }

        private static void UseHardwareDecodingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VideoControl)d).videoElement.UseHardwareDecoding = (bool)e.NewValue;
        }

        private static void RequestedStatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VideoControl)d).ChangeVideoState();
        }

        private static void ConnectionUrlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Log.Debug("ConnectionURL changed from {0} to {1}", e.OldValue, e.NewValue);

            var videoControl = (VideoControl)d;

            // A null URL always closes, even when the control is not loaded.
            if (e.NewValue == null)
            {
                videoControl.Disconnect();
            }
            else if (videoControl.IsControlReady())
            {
                videoControl.ConnectionUrlChanged((Uri)e.NewValue);
            }
        }

        /// <summary>
        /// Any change to ReuseControl re-runs the check in SetDisconnectedState.
        /// </summary>
        private static void ReuseControlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VideoControl)d).SetDisconnectedState();
        }

        /// <summary>
        /// Only logs, and only when the control is not reused and has no URL.
        /// </summary>
        private void SetDisconnectedState()
        {
            if (!this.ReuseControl && this.ConnectionUrl == null)
            {
                Log.Info("Disconnecting");
            }
        }

        private void ConnectionUrlChanged(Uri newConnectionUrl)
        {
            // Cleared before opening so requests that come before VideoOpened wait instead of
            // going to the half-open element.
            this.isConnected = false;
            this.OpenVideo(newConnectionUrl);
        }

        private static void PositionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
        {
            ((VideoControl)d).SetVideoElementPosition();
        }

        /// <summary>
        /// Pending requests stay in RequestedState while not connected, and VideoOpened handles
        /// them after the open succeeds.
        /// </summary>
        private void ChangeVideoState()
        {
            if (this.isConnected && this.RequestedState != RequestedState.NoChange)
            {
                switch (this.RequestedState)
                {
                    case RequestedState.Play:
                        this.log.Info("Play");
                        this.videoElement.SpeedRatio = this.SpeedRatio;
                        this.videoElement.Play();
                        break;

                    case RequestedState.Pause:
                        this.log.Info("Pause");

                        this.videoElement.Pause();
                        // Stopping the timer before reading the position leaves Position holding
                        // where playback halted.
                        this.positionUpdateTimer.IsEnabled = false;
                        this.UpdatePosition();
                        break;

                    case RequestedState.Stop:
                        this.log.Info("Stop");

                        this.videoElement.Stop();
                        this.positionUpdateTimer.IsEnabled = false;
                        this.UpdatePosition();
                        break;

                    default:
                        Asserter.Fail("Unknown state: " + this.RequestedState);
                        break;
                }

                // Setting NoChange runs the change callback once more; it returns at once because
                // of the NoChange test above.
                this.RequestedState = RequestedState.NoChange;
            }
        }

        private bool IsControlReady()
        {
            // IsLoaded alone can be true before the control is attached to a window, so the
            // presentation source is checked too.
            return this.IsLoaded && PresentationSource.FromVisual(this) != null;
        }

        private void OpenVideo(Uri requestedUrl)
        {
            // Update IsDewarpSupported binding to ensure dewarping is selected if selected by user.
            this.GetBindingExpression(IsDewarpSupportedProperty)?.UpdateTarget();

            // AbsoluteUri is the string sent to the element; the Uri object itself travels as
            // async state, so the callback can compare it with ConnectionUrl.
            var url = requestedUrl.AbsoluteUri;

            this.log.Info("Open video. Url: {0}", url);

            // Set before the open so the state shows Connecting until VideoOpened or a graph state
            // change replaces it.
            this.ActualState = ActualState.Connecting;
            this.IsStreamError = false;

            try
            {
                // Failures may arrive here synchronously or later in VideoOpened through EndOpen;
                // both paths end in HandleErrorState.
                this.videoElement.BeginOpen(url, this.VideoOpened, requestedUrl);
            }
            catch (TelvonexVideoException ex)
            {
                var error = this.videoExceptionHandler.GetErrorStateForException(ex);
                this.HandleErrorState(error, requestedUrl);
            }
            catch (InvalidOperationException ex)
            {
                var error = this.videoExceptionHandler.GetErrorStateForException(ex);
                this.HandleErrorState(error, requestedUrl);
            }
            catch (NullReferenceException ex)
            {
                // A null reference is not passed to the exception handler and is always reported
                // as ConnectionError.
                this.log.Error($"Unknown error occurred; {ex}");
                this.HandleErrorState(ActualState.ConnectionError, requestedUrl);
            }
        }

        /// <summary>
        /// Completion callback for BeginOpen; the async state is the Uri that was requested, used
        /// to spot stale results.
        /// </summary>
        private void VideoOpened(IAsyncResult ar)
        {
            var requestedUrl = (Uri)ar.AsyncState;
            try
            {
                this.videoElement.EndOpen(ar);
            }
            catch (TelvonexVideoException ex)
            {
                var error = this.videoExceptionHandler.GetErrorStateForException(ex);
                this.HandleErrorState(error, requestedUrl);
                return;
            }
            catch (InvalidOperationException ex)
            {
                var error = this.videoExceptionHandler.GetErrorStateForException(ex);
                this.HandleErrorState(error, requestedUrl);
                return;
            }

            this.log.Debug("Video opened. RequestedState: {0}", this.RequestedState);
            // Only Play and Pause are acted on here; a pending Stop or NoChange just opens the
            // stream and leaves it idle.
            switch (this.RequestedState)
            {
                case RequestedState.Play:
                    // Seeks only when Position differs; for example, with Position at 00:01:30 and
                    // the element at zero, it seeks to 00:01:30 before playing.
                    if (this.videoElement.Position != this.Position)
                    {
                        this.log.Debug("Changing play position from {0} to {1}", this.videoElement.Position, this.Position);
                        this.SetPosition();
                    }
                    this.videoElement.SpeedRatio = this.SpeedRatio;
                    this.videoElement.Play();
                    break;

                case RequestedState.Pause:
                    if (this.videoElement.Position != this.Position)
                    {
                        this.log.Debug("Changing pause position from {0} to {1}", this.videoElement.Position, this.Position);
                        this.SetPosition();
                    }
                    this.videoElement.SpeedRatio = this.SpeedRatio;
                    // Pause shows a still frame at the chosen position, unlike the plain Pause
                    // used once connected.
                    this.videoElement.PosterFramePause();
                    break;
            }
            // The request is consumed before isConnected is set, so the callback it raises does
            // nothing.
            this.RequestedState = RequestedState.NoChange;
            this.isConnected = true;
            this.HasAudio = this.videoElement.HasAudio;
            // Raises the open pulse, which swaps in a fresh dewarping transform for the new
            // stream.
            this.IsVideoStreamOpened = true;
        }

        private void SetPosition() => this.videoElement.Position = this.Position;

        /// <summary>
        /// Maps an open failure to a visible state and can switch this instance or all later ones
        /// to fallback modes.
        /// </summary>
        private void HandleErrorState(ActualState errorState, Uri requestedUrl)
        {
            // Uri equality compares values; if ConnectionUrl changed during the open, the old
            // failure is dropped and the state reset to None.
            if (requestedUrl != this.ConnectionUrl)
            {
                this.log.Info("Ignoring connection failure since a new connection has been requested.");
                this.ActualState = ActualState.None;
                return;
            }

            this.log.Info("Could not open video.");

            // Affects only this element; new controls still read the setting in their
            // constructors.
            if (errorState == ActualState.RenderingError)
            {
                this.log.Info("Forcing software rendering for the current video element instance");
                this.videoElement.ForceSoftwareRendering = true;
            }

            if (errorState == ActualState.NoAudioHardware)
            {
                // Static, so it outlives this control and turns off audio in every control built
                // afterwards.
                ForceNoAudioHardware = true;
                this.videoElement.RenderAudio = false;
            }

            this.ActualState = errorState;
            // A pending play or pause is dropped, so a later success does not act on a request
            // made before the failure.
            this.RequestedState = RequestedState.NoChange;
        }

        private void Disconnect()
        {
            this.CloseVideo();
            this.SetDisconnectedState();
        }

        /// <summary>
        /// Close errors are logged only, and the timer and connected flag are reset either way, so
        /// the control always ends up disconnected.
        /// </summary>
        private void CloseVideo()
        {
            this.log.Info("Close video");

            try
            {
                this.videoElement.Close();
            }
            catch (InvalidOperationException ex)
            {
                Log.Error("Error closing video {0}", ex);
            }

            this.positionUpdateTimer.IsEnabled = false;
            this.isConnected = false;
        }

        /// <summary>
        /// Seeks only for outside writes while connected; writes made before the open finishes are
        /// applied in VideoOpened instead.
        /// </summary>
        private void SetVideoElementPosition()
        {
            if (this.ignorePositionUpdates == false && this.isConnected)
            {
                this.SetPosition();
            }
        }

        /// <summary>
        /// Guarded copy of the element's position; the flag is reset after the write, because the
        /// change callback runs during the SetValue.
        /// </summary>
        private void UpdatePosition()
        {
            this.ignorePositionUpdates = true;
            this.Position = this.videoElement.Position;
            this.ignorePositionUpdates = false;
        }

        /// <summary>
        /// Logs every graph error, but only a removed camera is shown to bindings, through
        /// IsStreamError.
        /// </summary>
        private void VideoElementGraphError(object sender, GraphErrorArgs args)
        {
            this.log.Info("GraphError - ErrorCode: {0}, EventCode: {1}", args.ErrorCode, args.EventCode);

            if (args.EventCode == GraphEventCode.CameraRemoved)
            {
                this.IsStreamError = true;
            }
        }

        private void VideoElementStateChanged(object sender, GraphStateChangedEventArgs args)
        {
            this.log.Info("StateChanged - State: {0}, IsConnected: {1}", args.State.ToString(), this.isConnected);
            // Every element state change is mirrored into ActualState; StateConverter does the
            // mapping.
            this.ActualState = StateConverter.ToActualState(args.State);

            // The timer starts only for a connected control that is now playing; pause, stop, end
            // of media and close stop it.
            if (this.isConnected && this.ActualState == ActualState.Playing)
            {
                if (this.PositionUpdateInterval.HasValue)
                {
                    // The interval is re-read each time playback starts, so a new
                    // PositionUpdateInterval takes effect on the next play.
                    this.positionUpdateTimer.Interval = this.PositionUpdateInterval.Value;
                    this.positionUpdateTimer.IsEnabled = true;
                }
            }
        }

        private void VideoElementMediaEnded(object sender, EventArgs e)
        {
            this.log.Info("MediaEnded");
            // The timer is stopped but Position is not refreshed here, so it keeps the last tick's
            // value.
            this.ActualState = ActualState.MediaEnded;
            this.positionUpdateTimer.IsEnabled = false;
        }

        private void VideoElementBufferingChanged(object sender, BufferingChangedEventArgs args)
        {
            this.log.Debug("Buffering Changed to {0}", args.IsBuffering);
        }

        /// <summary>
        /// Handlers are attached on each load and detached on unload, so repeated load and unload
        /// does not stack subscriptions.
        /// </summary>
        private void VideoControlLoaded(object sender, RoutedEventArgs e)
        {
            this.positionUpdateTimer.Tick += this.PositionTimerTick;
            this.videoElement.SizeChanged += this.UpdateResolution;
        }

        private void VideoControlUnloaded(object sender, RoutedEventArgs e)
        {
            this.positionUpdateTimer.Tick -= this.PositionTimerTick;
            this.videoElement.SizeChanged -= this.UpdateResolution;
            // The COM transform is released on unload; the next stream open fetches a new one.
            ReleaseDewarpTransform(this);
        }

        /// <summary>
        /// Uses the stream's natural size, not the layout size of the element, which is only the
        /// trigger.
        /// </summary>
        private void UpdateResolution(object sender, SizeChangedEventArgs e)
        {
            this.Resolution = new Size(this.NaturalWidth, this.NaturalHeight);
        }

        private void PositionTimerTick(object sender, EventArgs e) => this.UpdatePosition();

        /// <summary>
        /// Reacts only to the true half of the IsVideoStreamOpened pulse: the old transform is
        /// released before a new one is fetched, so at most one is held.
        /// </summary>
        private static void VideoStreamOpenedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is VideoControl videoControl && (bool)e.NewValue)
            {
                ReleaseDewarpTransform(videoControl);
                IDewarpingTransform dewarpingTransform = videoControl.GetDewarpingTransform();
                // Set through SetValue on the property key, which replaces any local value a
                // caller had set.
                videoControl.SetValue(DewarpTransformProperty, dewarpingTransform);
            }
        }

        /// <summary>
        /// Release COM dewarp transform.
        /// </summary>
        /// <param name="videoControl">The video control</param>
        private static void ReleaseDewarpTransform(VideoControl videoControl)
        {
            // The property is cleared after release so a second call, or the next open, does not
            // release the same wrapper twice.
            if (videoControl.DewarpTransform != null)
            {
                Marshal.ReleaseComObject(videoControl.DewarpTransform);
                videoControl.DewarpTransform = null;
            }
        }
    }
}
