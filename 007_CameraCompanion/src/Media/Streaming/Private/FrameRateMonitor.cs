/*
 * Counts the sample frames passing to a downstream filter. Once per second, on a timer thread, it
 * compares that count with the requested frame rate and logs the shortfall as dropped frames,
 * tagged with the serial number and video source index. Start must come before Stop, because Stop
 * disposes the timer that Start creates.
 */
namespace CameraCompanion.Media.Streaming.Private
{
    using System.Globalization;
    using System.Threading;

    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;

    using global::Common;

    internal class FrameRateMonitor : IWriteFilter<MediaFrame>
    {
        private const int FrameCheckIntervalSeconds = 1;

        private readonly IWriteFilter<MediaFrame> output;
        private readonly SerialNumber serialNumber;
        private readonly uint videoSourceIndex;
        private readonly int expectedNumberOfFrames;

        private int frameCount;
        private Timer frameTimer;

        public FrameRateMonitor(IWriteFilter<MediaFrame> output, SerialNumber serialNumber, uint videoSourceIndex, int requestedFramesPerSecond)
        {
            this.output = output;
            this.serialNumber = serialNumber;
            this.videoSourceIndex = videoSourceIndex;
            this.expectedNumberOfFrames = requestedFramesPerSecond;
        }

        public void Write(MediaFrame mediaFrame)
        {
            if (mediaFrame.MajorFormat == MajorFormat.MediaSample)
            {
                // Interlocked is needed because the timer callback reads and resets the counter on
                // a thread pool thread while frames arrive on the writing thread.
                Interlocked.Increment(ref this.frameCount);
            }

            this.output.Write(mediaFrame);
        }

        public void Start()
        {
            ((IBaseFilter)this.output).Start();

            this.frameTimer = new Timer(this.LogDroppedFrames, null, 1000, 1000);
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo("FrameRateMonitor", this.GetHashCode());
        }

        public void Stop()
        {
            this.frameTimer.Dispose();
            this.output.Stop();
        }

        private void LogDroppedFrames(object state)
        {
            // Reading and zeroing in one atomic step means frames written during the callback are
            // counted in the next interval. Example: with 30 requested, a count of 25 logs 5
            // dropped, and a count of 31 logs nothing.
            var frames = Interlocked.Exchange(ref this.frameCount, 0);

            var numberOfDroppedFrames = this.expectedNumberOfFrames - frames;
            if (numberOfDroppedFrames > 0)
            {
                Log.Debug(string.Format(CultureInfo.InvariantCulture, "{0}:{1} FrameCounter: Dropped {2} frames over the last {3} seconds.",  this.serialNumber, this.videoSourceIndex, numberOfDroppedFrames, FrameCheckIntervalSeconds));
            }
        }
    }
}
