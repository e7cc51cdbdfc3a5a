/*
 * Hosts one video stream on one render surface and shows its connection, streaming and overlay
 * status view models. OpenStreamAsync waits until RenderSurfaceId has been set, or until
 * CloseStreamAsync releases it with null. It then tears down the previous stream, builds fresh
 * status view models and listens for the ConnectedNotification for the given connection point.
 * Finally it starts streaming on a background task. Opens and closes are serialized by
 * openStreamLock. initializedTask is a one-shot gate shared by the RenderSurfaceId setter,
 * OpenStreamAsync and CloseStreamAsync.
 */
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.MediaEngine.Services.Rendering;
using Telvonex.MediaEngine.Streaming;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Media.StreamingSessions;
using CameraCompanion.Video.VideoViewModels.Private.StatusViewModels;
using CameraCompanion.Video.VideoViewModels.Private.Video;
using Common;
using Common.Mediating;
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace CameraCompanion.Video.VideoViewModels.Private
{
    internal sealed class SimpleVideoViewModel : ViewModelBase, ISimpleVideoViewModel
    {
        private readonly Func<VideoStreamParameters, IVideoStream> videoStreamProvider;
        private readonly Func<ConnectionPoint, IInformationOverlayViewModel> informationOverlayModelProvider;
        private readonly Func<SerialNumber, IConnectionStatusViewModel> connectionStatusViewModelProvider;
        private readonly Func<ConnectionPoint, IStreamingStatusViewModel> streamingStatusViewModelProvider;
        private readonly IMediator mediator;
        private IDisposable? videoStreamInformationSubscription;
        private CancellationTokenSource? cancellationTokenSource;
        private readonly ILog log = Log.Create();
        private readonly AsyncLock openStreamLock = new AsyncLock();
        /// <summary>
        /// One-shot gate: whichever of the RenderSurfaceId setter or CloseStreamAsync completes it
        /// first fixes its value for the life of this instance, because TrySetResult ignores later
        /// calls.
        /// </summary>
        private readonly TaskCompletionSource<RenderSurfaceId?> initializedTask = new TaskCompletionSource<RenderSurfaceId?>();

        public SimpleVideoViewModel(Func<VideoStreamParameters, IVideoStream> videoStreamProvider, 
            Func<ConnectionPoint, IInformationOverlayViewModel> informationOverlayModelProvider, 
            Func<SerialNumber, IConnectionStatusViewModel> connectionStatusViewModelProvider, 
            Func<ConnectionPoint, IStreamingStatusViewModel> streamingStatusViewModelProvider, 
            IMediator mediator)
        {
            this.videoStreamProvider = videoStreamProvider;
            this.informationOverlayModelProvider = informationOverlayModelProvider;
            this.connectionStatusViewModelProvider = connectionStatusViewModelProvider;
            this.streamingStatusViewModelProvider = streamingStatusViewModelProvider;
            this.mediator = mediator;
        }

        /// <inheritdoc />
        public IStreamController StreamController
        {
            get => Get<IStreamController>();
            set => Set(value);
        }

        /// <inheritdoc />
        public IInformationOverlayViewModel InformationOverlayViewModel
        {
            get => Get<IInformationOverlayViewModel>();
            private set => Set(value);
        }

        /// <inheritdoc />
        public IConnectionStatusViewModel ConnectionStatusViewModel
        {
            get => Get<IConnectionStatusViewModel>();
            set => Set(value);
        }

        /// <inheritdoc />
        public IStreamingStatusViewModel StreamingStatusViewModel
        {
            get => Get<IStreamingStatusViewModel>();
            set => Set(value);
        }

        /// <inheritdoc />
        public Size VideoSurfaceSize
        {
            get => Get<Size>();
            set => Set(value);
        }

        /// <inheritdoc />
        public RenderSurfaceId RenderSurfaceId
        {
            get => Get<RenderSurfaceId>();
            set
            {
                Set(value);
                // Releases any OpenStreamAsync waiting at the gate. A later assignment changes the
                // bound property, but opens keep using the first id the gate received.
                initializedTask.TrySetResult(value);
            }
        }

        /// <inheritdoc />
        public VideoFeatures Features
        {
            get => Get<VideoFeatures>();
            private set => Set(value);
        }

        /// <inheritdoc />
        public bool IsDewarpSupported
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <inheritdoc />
        public async Task OpenStreamAsync(Camera camera, ConnectionPoint connectionPoint, VideoFeatures requestedVideoFeatures, CancellationToken ct)
        {
            // The lock is held while awaiting the gate, so a close must complete the gate before
            // taking the lock, or both would wait on each other.
            using var _ = await openStreamLock.LockAsync(ct);
            log.Info($"Opening stream for {camera}.");
            var renderSurfaceId = await initializedTask.Task;
            // Null means CloseStreamAsync ran before any surface was assigned, so there is nothing
            // to render to.
            if (renderSurfaceId == null)
            {
                return;
            }
            // Disposes the previous stream's status view models and subscription, closes its
            // controller and cancels its background task before the new ones replace them.
            InternalCloseStream();
            // Stays false until a ConnectedNotification reports a controller with a dewarp
            // controller.
            IsDewarpSupported = false;
            Features = requestedVideoFeatures;

            // Instantiate information overlay
            ConnectionStatusViewModel = connectionStatusViewModelProvider(camera.SerialNumber);
            StreamingStatusViewModel = streamingStatusViewModelProvider(connectionPoint);
            InformationOverlayViewModel = informationOverlayModelProvider(connectionPoint);

            // Linked so the background streaming stops when either the caller's token or
            // InternalCloseStream cancels it.
            cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(ct);

            // We need to wait until the connection has been established before starting the video stream
            videoStreamInformationSubscription = mediator.DataObservable<ConnectedNotification>()
                .Where(videoStreamInformation => videoStreamInformation.ConnectionPointId == connectionPoint.Identifier)
                .Subscribe(videoStreamInformation =>
                {
                    // Runs for every matching notification until InternalCloseStream disposes the
                    // subscription. Each run starts playback and publishes the controller to the
                    // view.
                    videoStreamInformation.StreamController.Play();
                    StreamController = videoStreamInformation.StreamController;
                    IsDewarpSupported = videoStreamInformation.StreamController.DewarpController is not null;
                });

            // Create the stream
            var videoStreamArgs = new VideoStreamParameters(renderSurfaceId, camera, connectionPoint);
            // The stream is built only after the subscription exists, so a connection signaled
            // early in streaming still reaches the handler.
            var videoStream = videoStreamProvider(videoStreamArgs);
            
            // Don't want to await this
            Task.Run(() => videoStream.StartStreamingAsync(cancellationTokenSource.Token), cancellationTokenSource.Token)
                .FailOnFaulted();
        }

        /// <inheritdoc />
        public async Task CloseStreamAsync(CancellationToken ct)
        {
            log.Info("Closing stream");
            initializedTask.TrySetResult(null); // Ensure that initializedTask is set, or waiting OpenStreamAsync's deadlock forever
            // Waits behind any open still in progress, so the teardown removes what that open
            // created.
            using var _ = await openStreamLock.LockAsync(ct);
            InternalCloseStream();
        }

        /// <summary>
        /// Callers hold openStreamLock. Each field is null-checked and then cleared, so a second
        /// call does nothing. The token source is cancelled last, which stops the background
        /// streaming started by the open.
        /// </summary>
        private void InternalCloseStream()
        {
            InformationOverlayViewModel?.Dispose();
            InformationOverlayViewModel = null;
            ConnectionStatusViewModel?.Dispose();
            ConnectionStatusViewModel = null;
            StreamingStatusViewModel?.Dispose();
            StreamingStatusViewModel = null;
            StreamController?.Close();
            StreamController = null;
            videoStreamInformationSubscription?.Dispose();
            videoStreamInformationSubscription = null;
            cancellationTokenSource?.Cancel();
            cancellationTokenSource?.Dispose();
            cancellationTokenSource = null;
        }
    }
}
