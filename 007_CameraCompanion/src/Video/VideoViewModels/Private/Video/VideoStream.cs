/*
 * Runs the live video of one camera connection point while StartStreamingAsync is active. A
 * blocking queue of booleans drives a loop: each true closes the current stream controller and
 * connects again, and cancellation ends the loop. Items come from three sources: an initial true,
 * the camera's connection status turning Ok, and session or connect errors. Errors reach the queue
 * only after ten quiet seconds, and only while the camera's status is Ok. The mediator is told
 * when the stream is connecting, connected or in error.
 */
namespace CameraCompanion.Video.VideoViewModels.Private.Video
{
    using System;
    using System.Collections.Concurrent;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Logging;
    using Telvonex.MediaEngine.UI;
    using Telvonex.Core.Contracts;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Media.StreamingSessions;
    using CameraCompanion.Video.VideoViewModels.Private.Video.VideoConfiguration;
    using global::Common.Mediating;

    internal sealed class VideoStream : IVideoStream
    {
        private readonly CameraCompanion.Media.StreamingSessions.IStreamingSessionService streamingSessionService;
        private readonly Telvonex.MediaEngine.UI.IRenderWindowService renderWindowService;
        private readonly IMediator mediator;
        private readonly IConnectionStatusService connectionStatusService;
        private readonly VideoStreamParameters parameters;
        private readonly IStreamConfigurationProvider streamConfigurationProvider;

        private readonly ILog log = Log.Create("VideoStream");

        /// <summary>
        /// The quiet period for Throttle: a reconnect is queued only after 10 seconds pass with no
        /// further error, so a burst of errors produces one reconnect.
        /// </summary>
        private readonly TimeSpan reconnectionInterval = TimeSpan.FromSeconds(10);
        private readonly Subject<bool> throttledReconnect = new Subject<bool>();

        public VideoStream(VideoStreamParameters parameters, Media.StreamingSessions.IStreamingSessionService streamingSessionService, IRenderWindowService renderWindowService, IStreamConfigurationProvider streamConfigurationProvider, IMediator mediator, IConnectionStatusService connectionStatusService)
        {
            Parameter.RequiresNotNull(parameters);

            this.parameters = parameters;
            this.streamingSessionService = streamingSessionService;
            this.renderWindowService = renderWindowService;
            this.streamConfigurationProvider = streamConfigurationProvider;
            this.mediator = mediator;
            this.connectionStatusService = connectionStatusService;
        }

        /// <summary>
        /// Registers the connection point and the session error handler, loops until ct is
        /// cancelled or a false is taken, then stops the last controller and undoes both
        /// registrations.
        /// </summary>
        public async Task StartStreamingAsync(CancellationToken ct)
        {
            using (Log.CreateDisposableContext($"{this.parameters.Camera}:{this.parameters.ConnectionPoint}"))
            {
                this.log.Info($"{this.parameters.ConnectionPoint}: Started video stream handler for {this.parameters.Camera}.");

                this.streamingSessionService.RegisterConnectionPoint(this.parameters.ConnectionPoint);
                this.streamingSessionService.SessionErrorOccurred += this.StreamingSessionErrorHandler;

                Telvonex.MediaEngine.Streaming.IStreamController streamController = null;

                try
                {
                    // The using blocks dispose in reverse order, so both subscriptions end before
                    // the queue they write to is disposed.
                    using (BlockingCollection<bool> connectQueue = new BlockingCollection<bool>())
                    using (this.SubscribeToConnectionStatus(ct, connectQueue))
                    using (this.SubscribeToReconnect(ct, connectQueue))
                    {
                        // Seeds the first connection attempt.
                        connectQueue.Add(true, ct);

                        while (!ct.IsCancellationRequested)
                        {
                            // Take blocks until an item arrives and throws
                            // OperationCanceledException on cancellation; the catch below swallows
                            // it so the cleanup after the loop still runs.
                            if (!connectQueue.Take(ct))
                            {
                                break;
                            }

                            // The previous controller is closed before reconnecting. After a
                            // failed connect it is null, so nothing is closed.
                            streamController?.Close();

                            // ConnectAsync returns null instead of throwing on non-fatal errors,
                            // so the loop goes on waiting for the next queued item.
                            streamController = await this.ConnectAsync(ct).ConfigureAwait(false);
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                }

                // Only the latest controller is stopped here; earlier ones were closed inside the
                // loop.
                if (streamController != null)
                {
                    this.log.Info($"{this.parameters.ConnectionPoint}: Disconnecting.");

                    streamController.Stop();
                }

                this.streamingSessionService.UnregisterConnectionPoint(this.parameters.ConnectionPoint);
                this.streamingSessionService.SessionErrorOccurred -= this.StreamingSessionErrorHandler;

                this.log.Info($"{this.parameters.ConnectionPoint}: Stopped video stream handler for {this.parameters.Camera}.");
            }
        }

        /// <summary>
        /// Every session error is logged and reported. UnauthorizedAccess is the only error that
        /// sets the notification's unauthorized flag.
        /// </summary>
        private void StreamingSessionErrorHandler(object sender, StreamingSessionErrorEventArgs e)
        {
            this.log.Warn($"{this.parameters.ConnectionPoint}: {e.Error}.");

            this.NotifyErrorAndQueueReconnect(e.Error == StreamingSessionError.UnauthorizedAccess);
        }

        /// <summary>
        /// Always publishes an ErrorNotification, but pushes a reconnect only while the camera's
        /// status is Ok. Otherwise the status subscription queues a connect when the status turns
        /// Ok again.
        /// </summary>
        private void NotifyErrorAndQueueReconnect(bool isUnauthorized)
        {
            this.mediator.NotifyNewData(new ErrorNotification(this.parameters.ConnectionPoint.Identifier, isUnauthorized));

            if (this.connectionStatusService.GetStatus(this.parameters.Camera.SerialNumber) == ConnectionStatus.Ok)
            {
                this.throttledReconnect.OnNext(true);
            }
        }

        /// <summary>
        /// Announces connecting, builds the configuration, opens the stream on the render surface,
        /// then announces connected. A null controller returns null without queuing a reconnect,
        /// while a non-fatal exception reports an error and queues one.
        /// </summary>
        private async Task<Telvonex.MediaEngine.Streaming.IStreamController> ConnectAsync(CancellationToken ct)
        {
            try
            {
                this.log.Info($"{this.parameters.ConnectionPoint}: Connecting.");

                this.mediator.NotifyNewData(new ConnectingNotification(this.parameters.ConnectionPoint.Identifier));

                var streamConfiguration = await this.streamConfigurationProvider.GetAsync(this.parameters.ConnectionPoint, ct);

                global::Telvonex.MediaEngine.Streaming.IStreamController streamController = await this.renderWindowService.OpenStreamAsync(this.parameters.RenderSurfaceId, streamConfiguration, ct);

                if (streamController == null)
                {
                    this.log.Warn($"{this.parameters.ConnectionPoint}: Failed to connect.");

                    return null;
                }

                this.mediator.NotifyNewData(new ConnectedNotification(this.parameters.ConnectionPoint.Identifier, streamController));

                this.log.Info($"{this.parameters.ConnectionPoint}: Connected.");

                return streamController;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                this.log.Warn($"{this.parameters.ConnectionPoint}: Unable to connect. {e}.");

                this.NotifyErrorAndQueueReconnect(false);

                return null;
            }
        }

        private IDisposable SubscribeToReconnect(CancellationToken ct, BlockingCollection<bool> queue)
        {
            // Throttle delivers each item on a timer thread, so AddToQueue can run at the same
            // time as the loop's Take; BlockingCollection supports that.
            return this.throttledReconnect
                .Throttle(this.reconnectionInterval)
                .Subscribe(element => AddToQueue(queue, element, ct));
        }

        private IDisposable SubscribeToConnectionStatus(CancellationToken ct, BlockingCollection<bool> queue)
        {
            // Only transitions to Ok for this camera's serial number queue a connect; other
            // statuses and other cameras are ignored.
            return this.connectionStatusService.ConnectionStatusChanged
                .Where(n => n.SerialNumber == this.parameters.Camera.SerialNumber && n.NewStatus == ConnectionStatus.Ok)
                .Subscribe(n => AddToQueue(queue, true, ct));
        }

        /// <summary>
        /// An Add cancelled through ct throws OperationCanceledException, which is swallowed so the
        /// Rx callback returns normally.
        /// </summary>
        private static void AddToQueue(BlockingCollection<bool> queue, bool element, CancellationToken ct)
        {
            try
            {
                queue.Add(element, ct);
            }
            catch (OperationCanceledException)
            {
            }
        }
    }
}
