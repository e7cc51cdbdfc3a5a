/*
 * Wraps a native DirectShow playback pipeline (DirectShowBridge) behind a stream control surface
 * and runs nearly every bridge call on one AsyncDispatcher worker. Getters that return a value go
 * through DoWorkItem and wait for the worker's result; setters and commands go through
 * EnqueueWorkItem and return at once. Close snapshots the bridge into a MediaStreamDataCache, so
 * rectangle and PTZ getters still answer after teardown, then clears the queue and puts
 * CloseInternal in front. An open requested while a close is pending is stored and re-queued by
 * CloseInternal, and isClosingLock guards that handoff. Position is tracked on the managed side as
 * a confirmed value plus a pending seek target.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media.Imaging;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaEngine.Dewarp;
using Telvonex.MediaEngine.Redaction;
using Telvonex.MediaEngine.Streaming.Data;
using MediaEngine_Intermediate_DirectShow;
using MediaEngine_Intermediate_Utility;
using MediaEngine_Intermediate_WindowHandling;
using Txt = Telvonex.MediaEngine.Utility.Txt;

namespace Telvonex.MediaEngine.Streaming.Private
{
    /// <summary>
    /// Implements the runtime control, disposal and PTZ handler contracts over a single render
    /// surface window. That window is destroyed on the worker during Dispose.
    /// </summary>
    internal class MediaStream : IStreamRuntimeControl, IDisposable, IPtzStateHandler
    {
        /// <summary>
        /// Volume sent to the bridge while muted. It is lower than anything
        /// ConvertToDirectShowVolume produces for inputs from 0 to 100, whose minimum is -5000.
        /// </summary>
        private const int MinVolume = -10000;

        /// <summary>
        /// Native window handle the graph renders into. It is passed to every Open and queried
        /// directly by RenderSurfaceSize.
        /// </summary>
        private readonly IntPtr renderSurfaceHandle;
        /// <summary>
        /// Serial worker that owns every bridge call, including open and close.
        /// </summary>
        private readonly AsyncDispatcher directShowDispatcher;
        /// <summary>
        /// Guards isClosing and postponedOpenOperation, so BeginOpen, Close, CloseInternal and
        /// WhenNotClosing see a consistent pair.
        /// </summary>
        private readonly object isClosingLock = new object();

        /// <summary>
        /// Null while closed. It is created in OpenInternal and cleared in
        /// DeleteUnmanagedResources, both on the worker thread.
        /// </summary>
        private DirectShowBridge directShowBridge;
        private DewarpController dewarpRuntimeControl;
        private RedactionController redactionRuntimeControl;
        /// <summary>
        /// Snapshot taken at Close so that getters can fall back to the last known rectangles and
        /// PTZ state. OpenInternal clears it once a new bridge exists.
        /// </summary>
        private MediaStreamDataCache dataCache;

        private bool isMuted;
        private bool isClosing;
        private int currentVolume;
        /// <summary>
        /// Seek target set by the Position setters and not yet confirmed. While it has a value, the
        /// getters report it instead of positionInTicks.
        /// </summary>
        private long? pendingPositionInTicks;
        /// <summary>
        /// Last confirmed position. It is written by SynchronizePosition and by
        /// PositionChangedCallback.
        /// </summary>
        private long positionInTicks;

        // Opening can be postponed until DirectShow side has been closed completed
        // Store the operation here
        private WorkItem postponedOpenOperation;

        /// <summary>
        /// Captured only in BeginOpen's immediate path. GetMetrics reports it as the last field of
        /// StreamMetrics.
        /// </summary>
        private string decodingDeviceDescription;

        private FilterGraphState graphState = FilterGraphState.Closed;

        public MediaStream(IntPtr renderSurfaceHandle)
        {
            this.renderSurfaceHandle = renderSurfaceHandle;
            // The dispatcher is given SynchronizePosition as its constructor callback.
            directShowDispatcher = new AsyncDispatcher(SynchronizePosition);
        }

        public Rect DestinationRectangle
        {
            get
            {
                // Each fallback level covers a different state: the live bridge when open, the
                // Close snapshot when closed, and Rect.Empty if the stream was never opened.
                return directShowDispatcher.DoWorkItem<Rect>(
                    () => directShowBridge?.GetDestinationRectangle() ?? dataCache?.DestinationRectangle ?? Rect.Empty);
            }
        }

        public Rect SourceRectangle
        {
            get
            {
                return directShowDispatcher.DoWorkItem<Rect>(
                    () => directShowBridge?.GetSourceRectangle() ?? dataCache?.SourceRectangle ?? Rect.Empty);
            }
        }

        public IDewarpController DewarpRuntimeControl => dewarpRuntimeControl;

        public IRedactionController RedactionRuntimeControl => redactionRuntimeControl;

        public FilterGraphState GraphState { get => graphState; private set => graphState = value; }

        public FillMode FillMode
        {
            get
            {
                return directShowDispatcher.DoWorkItem<FillMode>(
                    () => directShowBridge?.GetFillMode() ?? FillMode.NoDistortion);
            }

            set
            {
                directShowDispatcher.EnqueueWorkItem(() => directShowBridge?.SetFillMode(value));
            }
        }

        public bool IsHardwareDecodingActive
        {
            get
            {
                return directShowDispatcher.DoWorkItem<bool>(() => directShowBridge?.GetHWDecodingStatus() ?? false);
            }
        }

        public bool HasAudio { get; private set; }

        public bool HasVideo => true;

        public bool IsMuted
        {
            get
            {
                return isMuted;
            }

            set
            {
                // The flag is stored even with no bridge. OpenInternal reads it and applies
                // MinVolume to the next graph.
                isMuted = value;

                // No graph manager, we are closed, nothing to do!
                if (directShowBridge == null)
                {
                    return;
                }

                // Muting sends MinVolume directly. Unmuting goes through the Volume setter, so the
                // stored currentVolume is converted and reapplied.
                if (isMuted)
                {
                    directShowDispatcher.EnqueueWorkItem(() => directShowBridge?.SetVolume(MinVolume));
                }
                else
                {
                    Volume = currentVolume;
                }
            }
        }

        public Size DecodedVideoSize
        {
            get
            {
                return directShowDispatcher.DoWorkItem<Size>(() => directShowBridge?.GetDecodedVideoSize() ?? new Size(0, 0));
            }
        }

        public Size RenderedVideoSize
        {
            get
            {
                return directShowDispatcher.DoWorkItem<Size>(() => directShowBridge?.GetRenderedVideoSize() ?? new Size(0, 0));
            }
        }

        public GraphEventDelegate GraphEventCallback { get; set; }

        public StreamMetrics Metrics
        {
            get
            {
                // Yields null when no graph exists, because GetMetrics returns null without a
                // bridge.
                return directShowDispatcher?.DoWorkItem<StreamMetrics>(GetMetrics);
            }
        }

        public TimeSpan Position
        {
            get
            {
                // A seek still queued on the worker wins over the confirmed position. A position
                // read right after setting Position therefore returns the requested value.
                return TimeSpan.FromTicks(pendingPositionInTicks ?? positionInTicks);
            }

            set
            {
                // Set before queuing, so the getter reflects the request immediately.
                // PositionChangedCallback later moves it into positionInTicks and clears it.
                pendingPositionInTicks = value.Ticks;
                directShowDispatcher.EnqueueWorkItem(
                    () =>
                        {
                            if (directShowBridge != null)
                            {
                                directShowBridge.SetPosition(value.Ticks);
                            }
                        },
                    PositionChangedCallback,
                    discardPreviousItem: true);
            }
        }

        public DateTime UtcPosition
        {
            get
            {
                return new DateTime(pendingPositionInTicks ?? positionInTicks, DateTimeKind.Utc);
            }

            set
            {
                // Only UTC instants with non-negative ticks are accepted, because the tick count
                // is sent to the bridge as an absolute position.
                Parameter.Requires(value.Kind == DateTimeKind.Utc);
                Parameter.Requires(value.Ticks > -1);
                pendingPositionInTicks = value.Ticks;
                directShowDispatcher.EnqueueWorkItem(
                    () =>
                        {
                            if (directShowBridge != null)
                            {
                                directShowBridge.SetPosition(value.Ticks);
                            }
                        },
                    PositionChangedCallback,
                    discardPreviousItem: true);
            }
        }

        public DateTime? CurrentUtcPositionFromRenderer
        {
            get
            {
                // The bridge result is nullable, and null is passed through both when no graph
                // exists and when the bridge has no position.
                var currentUtcPositionTicks =
                    directShowDispatcher.DoWorkItem<long?>(() => directShowBridge?.GetCurrentUtcPositionFromRenderer());

                if (currentUtcPositionTicks != null)
                {
                    return new DateTime(currentUtcPositionTicks.Value, DateTimeKind.Utc);
                }

                return null;
            }
        }

        public double PlaybackRate
        {
            get
            {
                return directShowDispatcher.DoWorkItem<double>(() => directShowBridge?.GetPlaybackRate() ?? 1.0);
            }

            set
            {
                directShowDispatcher.EnqueueWorkItem(() => directShowBridge?.SetPlaybackRate(value));
            }
        }

        public Size RenderSurfaceSize
        {
            get
            {
                // Read on the caller thread through Win32, not through the dispatcher. A failed
                // query returns 0x0 rather than Size.Empty, whose dimensions are negative
                // infinity.
                var currentSurfaceSize = Size.Empty;
                if (!Win32Utility.GetClientSurfaceSize(renderSurfaceHandle, ref currentSurfaceSize))
                {
                    return new Size(0, 0);
                }

                return currentSurfaceSize;
            }
        }

        public int Volume
        {
            get
            {
                return currentVolume;
            }

            set
            {
                // The value is stored even while muted, so that unmuting can restore it later.
                currentVolume = value;

                if (isMuted)
                {
                    return;
                }

                // Converted on the calling thread, so the queued work item carries the final
                // value. For example, 80 becomes -50 * 20 = -1000.
                var volume = ConvertToDirectShowVolume(value);
                directShowDispatcher.EnqueueWorkItem(
                    () => directShowBridge?.SetVolume(
                        volume));
            }
        }

        public double ZoomLevel
        {
            get
            {
                return directShowDispatcher.DoWorkItem<double>(() => directShowBridge?.GetZoomLevel() ?? 1.0);
            }
        }

        public PtzState PtzState
        {
            get
            {
                // GetPtzState returns null without a bridge. The Close snapshot is used next, then
                // the default digital PTZ state.
                return directShowDispatcher.DoWorkItem<PtzState>(GetPtzState) ?? dataCache?.PtzState ?? new PtzState(DigitalPtzState.DefaultState);
            }

            set
            {
                directShowDispatcher.EnqueueWorkItem(
                    () => directShowBridge?.SetDigitalZoomState(
                        value?.DigitalPtzState ?? DigitalPtzState.DefaultState));
            }
        }

        public bool IsBuffering
        {
            get
            {
                return directShowDispatcher.DoWorkItem<bool>(() => directShowBridge?.IsBuffering() ?? false);
            }
        }

        public IAsyncResult QueueWorkItem(WorkItem workItem)
        {
            // Gives callers access to the same serial queue, so their work is ordered with open,
            // close and playback commands.
            return directShowDispatcher.EnqueueWorkItem(workItem);
        }

        public IAsyncResult BeginOpen(StreamConfiguration streamConfiguration, AsyncCallback callback)
        {
            // Checking isClosing and choosing a path under the lock means Close and CloseInternal
            // cannot change the flag between the check and the decision.
            lock (isClosingLock)
            {
                if (isClosing)
                {
                    Log.Debug("Closing in progress, postponing the open operation.");
                    // Stored rather than queued. CloseInternal queues it after the close finishes,
                    // and a later Close discards it.
                    postponedOpenOperation = CreateOpenWorkItem(streamConfiguration, callback);

                    // We can safely return the queued open workitem because we are haven't Closing queued yet
                    // and nobody else can (client side threading, accessor synchronization is weak)
                    return postponedOpenOperation;
                }

                decodingDeviceDescription = streamConfiguration.DecoderConfiguration.DecoderDeviceInformation.DeviceDescription;

                // Queued at the end of the worker queue behind any pending work.
                return Open(streamConfiguration, callback);
            }
        }

        public IAsyncResult Open(StreamConfiguration streamConfiguration, AsyncCallback callback)
        {
            return directShowDispatcher.EnqueueWorkItem(
                () => OpenInternal(directShowDispatcher, streamConfiguration),
                callback);
        }

        public void SetCenterPoint(Point point)
        {
            directShowDispatcher.EnqueueWorkItem(() => directShowBridge?.SetCenterPoint(point.X, point.Y));
        }

        public void Close()
        {
            lock (isClosingLock)
            {
                // The snapshot has to be taken before CloseInternal disposes the bridge. Once
                // closed, no bridge is left to copy from.
                if (directShowBridge != null)
                {
                    dataCache = new MediaStreamDataCache(directShowBridge);
                }

                // A second Close drops any open that was waiting on the first one.
                postponedOpenOperation = null;
                isClosing = true;

                // Clear queue and insert close operation at front, since we don't want the
                // reinitializing to be slowed down by potential hanging DirectShow dll's.
                directShowDispatcher.EnqueueWorkItemAfterClear(() => CloseInternal());
            }
        }

        public WorkItem CreateOpenWorkItem(StreamConfiguration streamConfiguration, AsyncCallback callback)
        {
            // discardPreviousItem is false for the postponed open, unlike the Position seeks.
            return AsyncDispatcher.CreateWorkItem(
                () => OpenInternal(directShowDispatcher, streamConfiguration),
                callback,
                discardPreviousItem: false,
                description: "Postponed Open WorkItem");
        }

        public void Dispose()
        {
            Log.Debug("Disposing");
            // Cleared first, so graph events raised during teardown are not forwarded to the
            // client.
            GraphEventCallback = null;
            Close();
            // Queued after the close work item, so the window is destroyed only after the graph
            // that renders into it has been released.
            directShowDispatcher.EnqueueWorkItem(() => RenderSurfaceInterface.DestroyWindow(renderSurfaceHandle));

            // The open/close operations are serialized using the same worker queue.
            directShowDispatcher.Dispose();
        }

        public void ForcePause()
        {
            // Runs on the caller thread, bypassing the dispatcher queue.
            directShowBridge?.Pause();
        }

        public BitmapSource GetSnapshot()
        {
            // The snapshot is frozen on the worker (see GetSnapshotInternal) before it is returned
            // to the calling thread.
            return directShowDispatcher.DoWorkItem<BitmapSource>(GetSnapshotInternal);
        }

        public Point GetImageCoordinates(Point imagePoint)
        {
            return directShowDispatcher.DoWorkItem<Point>(
                () =>
                    directShowBridge?.GetImageCoords(imagePoint) ?? new Point(0, 0));
        }

        public void Pause(bool synchronizePosition)
        {
            // MediaStreamExceptionException about window handle etc. is the result if we try to access directShowBridge when this is closing.
            var pauseSynchronously = false;
            // Whether to pause synchronously is only decided inside the lock. If the stream is
            // closing, nothing is done at all.
            WhenNotClosing(
                desc =>
                    {
                        if (synchronizePosition)
                        {
                            pauseSynchronously = true;
                        }
                        else
                        {
                            EnqueueWorkItem(
                                () =>
                                    {
                                        directShowBridge?.Pause();
                                    },
                                description: desc);
                        }
                    });

            // The wait happens outside the lock, so a running work item that takes the lock can finish.
            if (pauseSynchronously)
            {
                // The synchronous path pauses and then reads the position on the worker. After
                // this returns, Position reports the frame that playback paused on.
                directShowDispatcher.DoWorkItem(
                    () =>
                        {
                            directShowBridge?.Pause();
                            SynchronizePosition();
                        },
                    description: nameof(Pause));
            }
        }

        public void Play()
        {
            WhenNotClosing(desc => EnqueueWorkItem(() => directShowBridge?.Run(), description: desc));
        }

        public void RepaintVideo()
        {
            WhenNotClosing(desc => EnqueueWorkItem(() => directShowBridge?.RepaintVideo(), description: desc));
        }

        public void Step(uint frames)
        {
            // MediaStreamExceptionException about window handle etc. is the result if we try to access directShowBridge when this is closing.
            WhenNotClosing(desc => EnqueueWorkItem(() => directShowBridge?.Step(frames), description: desc));
        }

        public void Stop()
        {
            WhenNotClosing(desc => EnqueueWorkItem(() => directShowBridge?.Stop(), description: desc));
        }

        public void UpdateRenderSurfaceGeometry()
        {
            // MediaStreamExceptionException about window handle etc. is the result if we try to access directShowBridge when this is closing.
            directShowDispatcher.EnqueueWorkItem(() =>
            {
                if (directShowBridge == null)
                {
                    return;
                }

                // A failed update is logged with the bridge's last error and otherwise ignored.
                if (!directShowBridge.UpdateRenderSurfaceGeometry())
                {
                    Log.Error(directShowBridge.GetLastError().Message);
                }
            });
        }

        public void Zoom(Point p, double level, bool zoomTowardsMouseCursor)
        {
            directShowDispatcher.EnqueueWorkItem(
                () => directShowBridge?.SetZoom(
                    (int)p.X,
                    (int)p.Y,
                    level,
                    zoomTowardsMouseCursor));
        }

        private void DeleteUnmanagedResources()
        {
            // With no graph, the controllers are left as they are, because they can only have been
            // created alongside a bridge.
            if (directShowBridge == null)
            {
                return;
            }

            // Controllers built over the bridge are disposed before the bridge itself.
            dewarpRuntimeControl?.Dispose();
            dewarpRuntimeControl = null;

            redactionRuntimeControl?.Dispose();
            redactionRuntimeControl = null;

            Log.Debug("Deallocating graph manager");
            try
            {
                // The dispatcher's reference is dropped before the bridge is disposed, so the
                // dispatcher no longer holds a graph being torn down.
                directShowDispatcher.SetDirectShowGraphManager(null);
                GraphState = FilterGraphState.Closed;
                directShowBridge?.Dispose();
                directShowBridge = null;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Error(e);
                // Logged and rethrown, so the failure still reaches whoever ran the work item.
                throw;
            }
        }

        private void CloseInternal()
        {
            // Native teardown runs outside the lock. Callers that need the lock meanwhile are only
            // blocked for the short state handoff below.
            DeleteUnmanagedResources();

            lock (isClosingLock)
            {
                // Cleared and the postponed open taken in one locked step. A BeginOpen arriving
                // after this point queues directly instead of being postponed.
                isClosing = false;
                var operation = postponedOpenOperation;
                postponedOpenOperation = null;
                if (operation != null)
                {
                    Log.Debug("Enqueueing the postponed open operation on worker thread");
                    // Queued behind any work already on the worker.
                    directShowDispatcher.EnqueueWorkItem(operation);
                }
            }
        }

        private void OpenInternal(AsyncDispatcher dispatcher, StreamConfiguration streamConfiguration)
        {
            // Drops any previous graph, so opening twice without a Close still leaves only one
            // bridge.
            DeleteUnmanagedResources();
            // Once a new bridge is being built, getters should use it rather than the previous
            // session's snapshot.
            dataCache = null;

            GraphState = FilterGraphState.Opening;

            // Graph events from the native side are routed through InternalGraphEventCallback.
            directShowBridge = new DirectShowBridge(InternalGraphEventCallback);
            // Logs the source before the native open, so a failed open still has an entry.
            ReportMediaStreamStartUp(streamConfiguration);

            if (!directShowBridge.Open(streamConfiguration, renderSurfaceHandle))
            {
                // Tears the graph down and throws MediaStreamException. None of the steps below
                // run after a failed open.
                CloseAndThrowException(streamConfiguration, "Failed to open stream");
            }

            if (TryInitializeVideoTransform(streamConfiguration.VideoTransformConfiguration))
            {
                Log.Debug("Video transform successfully initialized");
            }

            // The graph must reach paused once before it is handed to the dispatcher. Failure is
            // handled like a failed open.
            if (!directShowBridge.Pause())
            {
                CloseAndThrowException(
                    streamConfiguration,
                    "Initial pause state transition timed out or failed");
            }

            directShowBridge.UpdateRenderSurfaceGeometry();
            // Only a graph that opened and paused successfully is registered with the dispatcher.
            dispatcher.SetDirectShowGraphManager(directShowBridge);
            Log.Info(
                "Stream opened. Filter graph identifier: {0}",
                directShowBridge.GetLogId());

            if (streamConfiguration.IsUsingNewRecordingApi)
            {
                Log.Debug("Using absolute UTC positioning");
            }

            // Muting and volume set while closed are applied here. For example, a stored volume of
            // 60 that is not muted becomes -50 * 40 = -2000.
            var currentVolumeToSet = isMuted ? MinVolume : ConvertToDirectShowVolume(currentVolume);
            directShowBridge.SetVolume(currentVolumeToSet);

            HasAudio = directShowBridge.HasAudio();

            lock (isClosingLock)
            {
                // A Close issued during the open does not abort it. The graph just built is
                // released when the queued close runs.
                if (isClosing)
                {
                    Log.Debug("Open succeeded while closing");
                }
            }
        }

        private void InternalGraphEventCallback(int eventCode, int param1, int param2)
        {
            switch ((GraphEventCode)eventCode)
            {
                // At the end of the stream, the confirmed position is refreshed from the graph.
                case GraphEventCode.Complete:
                    SynchronizePosition();
                    break;
                case GraphEventCode.StateChange:
                    // For state changes, param1 carries the new graph state and is cast directly
                    // to FilterGraphState.
                    GraphState = (FilterGraphState)param1;
                    break;
            }

            // Every event is forwarded, including those handled above, with the raw code and
            // parameters.
            GraphEventCallback?.Invoke(eventCode, param1, param2);
        }

        private void CloseAndThrowException(StreamConfiguration configuration, string managedContext)
        {
            // Non-empty only when the source contains "token". In that case the log shows a
            // placeholder instead of the token.
            var url = ExtractTokenFromSource(configuration.SourceFilterConfiguration.Source);
            var containsVideoTransformConfiguration =
                !ReferenceEquals(configuration.VideoTransformConfiguration, VideoTransformConfiguration.NoVideoTransform);

            // Captured before CloseInternal disposes the bridge, because afterwards there is no
            // bridge to query for the error.
            var errorInfoToPropagate = directShowBridge.GetLastError();
            var propagatedErrorMessage = errorInfoToPropagate.Message + "/" + managedContext;
            Log.Warn(
                Txt.Invariant(
                    $"Tearing down client-side media streaming pipeline for camera ",
                    $"'{configuration.CameraName}' with error: '{propagatedErrorMessage}'. ",
                    $"Dumping configuration: ",
                    $"{nameof(configuration.IsUsingNewRecordingApi)}={configuration.IsUsingNewRecordingApi} ",
                    $"{nameof(containsVideoTransformConfiguration)}={containsVideoTransformConfiguration} ",
                    $"{nameof(configuration.InitialPosition)}={configuration.InitialPosition} ",
                    $"{nameof(configuration.InitialUtcPosition)}={configuration.InitialUtcPosition} ",
                    $"{nameof(configuration.InitialPlaybackRate)}={configuration.InitialPlaybackRate} ",
                    $"{(url.Length == 0 ? url : "token=***")}"));

            // Also clears isClosing and queues any postponed open, the same as a normal close.
            CloseInternal();

            var exceptionToPropagate = new MediaStreamException(errorInfoToPropagate);
            throw exceptionToPropagate;
        }

        private void SynchronizePosition()
        {
            if (directShowBridge != null)
            {
                // GetPosition is called on the bridge, so this is only used from worker-side code
                // or graph callbacks.
                positionInTicks = directShowBridge.GetPosition();
            }
        }

        private void PositionChangedCallback(IAsyncResult ar)
        {
            // Runs after a seek work item completes. It confirms the requested target and clears
            // the pending value even if no bridge was present to apply it.
            if (pendingPositionInTicks != null)
            {
                positionInTicks = pendingPositionInTicks.Value;
            }

            pendingPositionInTicks = null;
        }

        private bool TryInitializeVideoTransform(VideoTransformConfiguration videoTransformConfiguration)
        {
            // The configurations are compared by reference against sentinel instances, not by
            // value.
            if (ReferenceEquals(
                videoTransformConfiguration,
                VideoTransformConfiguration.NoVideoTransform))
            {
                return false;
            }

            // Create the dewarping controller.
            var configuration = videoTransformConfiguration.DewarpConfiguration;
            if (!ReferenceEquals(
                configuration,
                DewarpConfiguration.NoDewarp))
            {
                dewarpRuntimeControl = new DewarpController(directShowBridge, configuration);
            }

            // Create the redaction controller.
            if (!ReferenceEquals(
                videoTransformConfiguration.RedactionConfiguration,
                RedactionConfiguration.NoRedaction))
            {
                var redactionBridgeProxy = directShowBridge?.GetRedactionControlProxyBridge();
                redactionRuntimeControl = new RedactionController(redactionBridgeProxy);
            }

            // Returns true whenever a transform configuration was supplied, even if it created
            // neither controller.
            return true;
        }

        private static int ConvertToDirectShowVolume(int volume)
        {
            // Maps 100 to 0 and 0 to -5000, linearly at 50 units per step. Inputs above 100 give
            // positive results, and they are not clamped.
            return -50 * (100 - volume);
        }

        private void WhenNotClosing(Action<string> action, [CallerMemberName] string description = "")
        {
            // The action runs while the lock is held, so Close cannot set isClosing between the
            // check and the queuing of the command.
            lock (isClosingLock)
            {
                if (isClosing)
                {
                    return;
                }

                // description is the caller's member name, for example "Play" or "Stop", through
                // CallerMemberName.
                action(description);
            }
        }

        private PtzState GetPtzState()
        {
            if (directShowBridge != null)
            {
                return new PtzState(directShowBridge.GetDigitalZoomState());
            }

            return null;
        }

        private void EnqueueWorkItem(Action action, [CallerMemberName] string description = "")
        {
            // The description defaults to the calling member's name, so queued commands are
            // labelled by the method that issued them.
            directShowDispatcher.EnqueueWorkItem(action, description: description);
        }

        private BitmapSource GetSnapshotInternal()
        {
            var bitmapSource = directShowBridge?.GetCurrentImage();
            // A frozen WPF BitmapSource can be read from threads other than the worker that
            // created it.
            bitmapSource?.Freeze();
            return bitmapSource;
        }

        private StreamMetrics GetMetrics()
        {
            if (directShowBridge == null)
            {
                // Returns null when closed, and the Metrics getter passes that on.
                return null;
            }

            return new StreamMetrics(
                directShowBridge.GetRenderFrameRate(),
                directShowBridge.GetReceivedFrameRate(),
                directShowBridge.GetTargetFrameRate(),
                directShowBridge.GetDroppedFrames(),
                directShowBridge.GetHWDecodingStatus(),
                directShowBridge.GetJitterBufferDuration(),
                directShowBridge.GetMissingFrames(),
                directShowBridge.GetRenderMargin(),
                directShowBridge.GetRenderMarginMin(),
                directShowBridge.GetVideoCodecName(),
                directShowBridge.GetTimestampAdjustment(),
                directShowBridge.GetTimestampAdjustmentSpan(),
                directShowBridge.GetVideoBitrate(),
                directShowBridge.GetCaptureJitter(),
                decodingDeviceDescription);
        }

        /// <summary>
        /// Everything from the first "key=" (or, if absent, the first "token") onward is cut from
        /// the logged source and replaced with a fixed placeholder.
        /// </summary>
        private static void ReportMediaStreamStartUp(StreamConfiguration configuration)
        {
            string source = configuration.SourceFilterConfiguration.Source;
            // For example, a source "cam?key=abc" is found at "key=" and logged as
            // "cam?key=nonce=". Ordinal search matches case-sensitively.
            int tokenPosition = source.IndexOf("key=", StringComparison.Ordinal);
            if (tokenPosition == -1)
            {
                tokenPosition = source.IndexOf("token", StringComparison.Ordinal);
            }

            string cameraName = configuration.CameraName;

            Log.Info(
                Txt.Invariant(
                    $"Opening stream from camera '{cameraName}' with source ",
                    $"'{(tokenPosition == -1 ? source : source.Remove(tokenPosition))}key=nonce='"));
        }

        private static string ExtractTokenFromSource(string source)
        {
            string url = string.Empty;
            // For example, "a?token=12&b=3" gives "token=12". A source without "token" gives an
            // empty string.
            int tokenPosition = source.IndexOf("token", StringComparison.Ordinal);

            if (tokenPosition != -1)
            {
                // We have found "token" in the source string, move to the beginning
                // of the token key.
                string substring = source.Substring(tokenPosition);

                // Check if there is anything passed the token, if url is i.e.
                // rtsp://url/video1.mp4?token=1234 we don't want to pass anything
                // in the end of the token key.
                int passtoken = substring.IndexOf('&');
                url = passtoken == -1 ? substring : substring.Substring(0, passtoken);
            }

            return url;
        }
    }
}
