/*
 * Keeps two child stream view models so a new stream can open on the hidden child while the
 * visible one keeps showing video. When the new stream connects, errors or is cancelled,
 * CurrentStreamer switches to it and the old child is closed. Opens and closes both run through
 * taskThrottler.Run. They share CurrentStreamer and isFirstStream, and closing all streams resets
 * both.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.MediaEngine.Streaming;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CameraCompanion.Cameras;
using CameraCompanion.Media.StreamingSessions;
using CameraCompanion.Video.VideoViewModels.Private.Video;
using Common.Mediating;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Video.VideoViewModels.Private
{
    /// <summary>
    /// Manages a smoothly transitioning stream. Has two children that each own their own stream. 
    /// One will be visible, meanwhile the other one is kept hidden in the background until it starts receiving video, then the visibility is flipped.
    /// In this way the stream is truly smooth and no one-frame of black is visible.
    /// </summary>
    internal sealed class SmoothVideoViewModel : ViewModelBase, ISmoothVideoViewModel
    {
        private static readonly TimeSpan HalfSecond = TimeSpan.FromSeconds(0.5);
        private readonly IMediator mediator;
        private readonly TaskThrottler taskThrottler = new TaskThrottler(1);
        /// <summary>
        /// True until the first open, and again after CloseStreamsAsync. While true, the chosen
        /// child is shown at once because no older video exists to keep visible.
        /// </summary>
        private bool isFirstStream = true;
        private readonly ILog log = Log.Create();

        public SmoothVideoViewModel(Func<ISimpleVideoViewModel> simpleVideoViewProvider, IMediator mediator)
        {
            this.mediator = mediator;
            Children = new ConcurrentObservableCollection<ISimpleVideoViewModel>();
            
            // Always add two view models
            var child1 = simpleVideoViewProvider();
            Children.Add(child1);
            var child2 = simpleVideoViewProvider();
            Children.Add(child2);
        }

        /// <inheritdoc />
        public IConcurrentObservableCollection<ISimpleVideoViewModel> Children
        {
            get => Get<IConcurrentObservableCollection<ISimpleVideoViewModel>>();
            private set => Set(value);
        }

        /// <inheritdoc />
        public ISimpleVideoViewModel CurrentStreamer
        {
            get => Get<ISimpleVideoViewModel>();
            set => Set(value);
        }

        /// <inheritdoc />
        public override async Task OnUnloadedAsync()
        {
            await base.OnUnloadedAsync();
            await CloseStreamsAsync();
        }

        /// <inheritdoc />
        public Task OpenStreamAsync(Camera camera, ConnectionPoint connectionPoint, VideoFeatures requestedVideoFeatures, CancellationToken ct)
        {
            return taskThrottler.Run(async () =>
            {
                ct.ThrowIfCancellationRequested();

                // Tell the child with no streamer controller to start its stream
                var videoViewModelBase = Children
                    .FirstOrDefault(c => !c.Equals(CurrentStreamer));
                if (videoViewModelBase == null)
                {
                    log.Error($"No available children to start stream on camera: {camera.SerialNumber}" + 
                              $", video source: {camera.VideoSourceIndex}");
                    return;
                }

                var oldStreamer = CurrentStreamer;
                if (isFirstStream)
                {
                    CurrentStreamer = videoViewModelBase;
                    isFirstStream = false;
                }

                var taskCompletionSource = new TaskCompletionSource<IStreamController>();
                // Completing with null on cancellation keeps the await below from hanging if no
                // notification ever arrives.
                ct.Register(() => taskCompletionSource.TrySetResult(null));
                // Both subscriptions exist before the child opens, so a notification raised during
                // the open is not missed. The first of error, connection or cancellation completes
                // the task.
                using var errorSubscr = SubscribeToErrorNotification(connectionPoint, taskCompletionSource);
                using var connectedSubscr = SubscribeToConnectedNotification(connectionPoint, taskCompletionSource);

                await videoViewModelBase.OpenStreamAsync(camera, connectionPoint, requestedVideoFeatures, ct);
                // Only completion matters here; the controller result is not read.
                await taskCompletionSource.Task; // wait for response

                CurrentStreamer = videoViewModelBase;
                // A cancelled open leaves no child marked as visible.
                if (ct.IsCancellationRequested)
                {
                    CurrentStreamer = null;
                }

                if (oldStreamer != null)
                {
                    // The old child is closed only after the switch, so its video stays visible
                    // until the new one replaces it. CancellationToken.None lets the close finish
                    // even when ct is cancelled.
                    await oldStreamer.CloseStreamAsync(CancellationToken.None);
                }
            }, TaskPriority.Normal);
        }

        /// <inheritdoc />
        public async Task CloseStreamsAsync()
        {
            await taskThrottler.Run(async () =>
            {
                log.Info("Closing streams.");
                CurrentStreamer = null;
                isFirstStream = true;
                // Closes both children concurrently, and resetting isFirstStream makes the next
                // open visible immediately.
                await Task.WhenAll(Children.Select(x => x.CloseStreamAsync(CancellationToken.None)));
            }, TaskPriority.Normal);
        }

        private IDisposable SubscribeToConnectedNotification(ConnectionPoint connectionPoint, TaskCompletionSource<Telvonex.MediaEngine.Streaming.IStreamController>? taskCompletionSource)
        {
            return mediator.DataObservable<ConnectedNotification>()
                .Where(vi => vi.ConnectionPointId == connectionPoint.Identifier)
                .Throttle(HalfSecond) // In some cases the connecting order seems to get changed. Workaround: allow 500ms for next connection.
                .Subscribe(vi => taskCompletionSource.TrySetResult(vi.StreamController));
        }

        /// <summary>
        /// An error completes the wait with null, so OpenStreamAsync still switches to the failed
        /// child and closes the old one.
        /// </summary>
        private IDisposable SubscribeToErrorNotification(ConnectionPoint connectionPoint, TaskCompletionSource<Telvonex.MediaEngine.Streaming.IStreamController>? taskCompletionSource)
        {
            return mediator.DataObservable<ErrorNotification>()
                .Where(e => e.ConnectionPointId == connectionPoint.Identifier)
                .Subscribe(_ => taskCompletionSource.TrySetResult(null));
        }
    }
}
