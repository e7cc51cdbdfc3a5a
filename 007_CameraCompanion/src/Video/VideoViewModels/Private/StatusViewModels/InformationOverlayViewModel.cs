/*
 * Shows live stream diagnostics for one connection point. Each matching ConnectedNotification
 * restarts a System.Threading.Timer. One second after that, and every second after, the timer
 * reads the stream controller's decoded size and metrics, turns them into bindable properties and
 * builds a summary string of encoding, size and target frame rate. Hardware decoding shows as
 * Active whenever the metrics report it; otherwise it follows the rendering settings' decoding
 * mode. Dispose stops both the notification subscription and the timer.
 */
using System;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using Telvonex.Core.Logging;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.UI.Mvvm;
using CameraCompanion.Media.StreamingSessions;
using CameraCompanion.Video.VideoViewModels.Private.Video;
using CameraCompanion.Video.VideoViewModels.Private.Video.VideoConfiguration.RenderSettings;
using Common.Mediating;
using Common.Settings;

namespace CameraCompanion.Video.VideoViewModels.Private.StatusViewModels
{
    internal sealed class InformationOverlayViewModel : ViewModelBase, IInformationOverlayViewModel
    {
        private const string Active = "Active";
        private const string Off = "Off";
        /// <summary>
        /// Serves as both the timer's due time and its period, in milliseconds.
        /// </summary>
        private const int OffSetTime = 1000;
        private readonly IRenderingSettings renderingClientSettings;
        private readonly IDisposable videoStreamInformationSubscription;
        /// <summary>
        /// Null until the first matching ConnectedNotification, and replaced by each later one.
        /// </summary>
        private Timer? timer;

        public InformationOverlayViewModel(
            ConnectionPoint connectionPoint,
            IMediator mediator,
            IRenderingSettings renderingClientSettings)
        {
            this.renderingClientSettings = renderingClientSettings;

            // Only notifications whose ConnectionPointId matches this overlay's connection point
            // start polling.
            videoStreamInformationSubscription =
                mediator.DataObservable<ConnectedNotification>()
                        .Where(videoStreamInformation => videoStreamInformation.ConnectionPointId ==
                                                         connectionPoint.Identifier)
                        .Subscribe(videoStreamInformation => Start(videoStreamInformation.StreamController));
        }

        public Size VideoSize
        {
            get => Get<Size>();
            private set => Set(value);
        }

        public string HardwareDecodingStatus
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string Settings
        {
            get => Get<string>();
            private set => Set(value);
        }

        public double RenderFrameRate
        {
            get => Get<double>();
            private set => Set(value);
        }

        public double ReceivedFrameRate
        {
            get => Get<double>();
            private set => Set(value);
        }

        public double TargetFrameRate
        {
            get => Get<double>();
            private set => Set(value);
        }

        public int DroppedFrames
        {
            get => Get<int>();
            private set => Set(value);
        }

        public int MissingFrames
        {
            get => Get<int>();
            private set => Set(value);
        }

        public int RenderMargin
        {
            get => Get<int>();
            private set => Set(value);
        }

        public int RenderMarginMin
        {
            get => Get<int>();
            private set => Set(value);
        }

        public int JitterBufferDuration
        {
            get => Get<int>();
            private set => Set(value);
        }

        public double VideoKiloBitRate
        {
            get => Get<double>();
            private set => Set(value);
        }

        public double CaptureJitterInSeconds
        {
            get => Get<double>();
            private set => Set(value);
        }

        public double TimestampAdjustmentInSeconds
        {
            get => Get<double>();
            private set => Set(value);
        }

        public double TimestampAdjustmentSpanInSeconds
        {
            get => Get<double>();
            private set => Set(value);
        }

        public string DecoderDevice
        {
            get => Get<string>();
            private set => Set(value);
        }

        public void Dispose()
        {
            videoStreamInformationSubscription.Dispose();
            timer?.Dispose();
        }

        private void Start(IStreamController? streamController)
        {
            // Stops the previous timer so that polling moves to the stream controller from the
            // newest notification, which the new callback captures.
            timer?.Dispose();
            // The callback runs on a thread-pool thread, not on the thread that created the view
            // model.
            timer = new Timer(_ => UpdateInformationLoop(streamController), null, OffSetTime, OffSetTime);
        }

        private void UpdateInformationLoop(IStreamController? streamController)
        {
            // Cancellation and other non-fatal exceptions are logged and swallowed so they do not
            // escape the timer callback. Exceptions for which IsNotFatal returns false still
            // propagate.
            try
            {
                if (streamController is not null)
                {
                    // The size is updated even when no metrics are available yet, so dimensions
                    // can appear before the other figures.
                    VideoSize = streamController.DecodedVideoSize;
                }

                var metric = streamController?.Metrics;

                if (metric is null)
                {
                    return;
                }


                UpdateMetrics(metric);
                UpdateHardwareEncodingStatus(metric);

                if (!TargetFrameRate.Equals(0))
                {
                    Settings =
                        "{0} {1}x{2}@{3:0.0} fps".FormatUI(
                            metric.Encoding, VideoSize.Width, VideoSize.Height, TargetFrameRate);
                }
                else
                {
                    Settings = "{0} {1}x{2}".FormatUI(metric.Encoding, VideoSize.Width, VideoSize.Height);
                }
            }
            catch (OperationCanceledException ex)
            {
                Log.Error($"Operation cancelled when getting stream information {ex}.");
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Error($"Unknown error when getting stream information {ex}.");
            }
        }

        private void UpdateMetrics(StreamMetrics metrics)
        {
            RenderFrameRate = metrics.RenderFrameRate;
            ReceivedFrameRate = metrics.ReceivedFrameRate;
            TargetFrameRate = metrics.TargetFrameRate;
            DroppedFrames = metrics.NumberOfDroppedFrames;
            MissingFrames = metrics.NumberOfMissingFrames;
            // Integer division truncates, so a value of 25000 shows as 2 and anything below 10000
            // shows as 0.
            RenderMargin = metrics.RenderMargin / 10000;
            RenderMarginMin = metrics.RenderMarginMin / 10000;
            JitterBufferDuration = metrics.JitterBufferDuration;
            // Dividing by 1000.0 keeps the fraction; for example, 1500500 becomes 1500.5.
            VideoKiloBitRate = metrics.VideoBitrate / 1000.0;
            // This value and the two below are multiplied by 1000 before display; for example,
            // 0.004 becomes 4.
            CaptureJitterInSeconds = metrics.CaptureJitter * 1000;
            TimestampAdjustmentInSeconds = metrics.TimestampAdjustment * 1000;
            TimestampAdjustmentSpanInSeconds = metrics.TimestampAdjustmentSpan * 1000;
            DecoderDevice = metrics.DecodingDeviceDescription;
        }

        private void UpdateHardwareEncodingStatus(StreamMetrics metric)
        {
            if (metric.IsHardwareDecodingActive)
            {
                HardwareDecodingStatus = Active;
            }
            else
            {
                // When hardware decoding is not active, only the Off decoding mode shows Off;
                // every other mode still shows Active.
                HardwareDecodingStatus = renderingClientSettings.Value.HardwareDecodingMode == HardwareDecodingMode.Off
                                             ? Off
                                             : Active;
            }
        }
    }
}
