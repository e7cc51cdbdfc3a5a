/*
 * Write filter that thins video frames to a target rate before passing them on. For each video
 * frame it asks the limiter whether to keep it, then reports the outcome through Include or
 * Exclude so the limiter's averages and sync-point state follow every decision. Audio and other
 * formats are written downstream directly.
 */
using System;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;

namespace CameraCompanion.Media.Streaming.Private
{
    internal class LimitFrameRateFilter : ILimitFrameRateFilter
    {
        private readonly IMediaFrameRateLimiter mediaFrameRateLimiter;
        private IWriteFilter<MediaFrame> output;

        public LimitFrameRateFilter(IMediaFrameRateLimiter mediaFrameRateLimiter, double desiredFrameRate)
        {
            Parameter.RequiresNotNull(mediaFrameRateLimiter, nameof(mediaFrameRateLimiter));
            Parameter.Requires(desiredFrameRate > 0, "Desired frame rate must be greater than 0");

            this.mediaFrameRateLimiter = mediaFrameRateLimiter;
            this.mediaFrameRateLimiter.Limit = desiredFrameRate;
        }

        public IWriteFilter<MediaFrame> Output
        {
            get => output;

            // The output can be assigned only once. A second assignment throws, even when the
            // value is the same.
            set
            {
                if (output != null)
                {
                    throw new InvalidOperationException("Output filter already set");
                }

                output = value;
            }
        }

        public void Start()
        {
            if (output == null)
            {
                throw new InvalidOperationException("Missing output filter.");
            }

            Log.Debug("Start");

            // Resetting here makes a restarted stream begin again at a sync point with fresh
            // averages.
            mediaFrameRateLimiter.Reset();

            output.Start();
        }

        public FilterInfo GetFilterInfo() => new FilterInfo(nameof(LimitFrameRateFilter), GetHashCode());

        public void Stop()
        {
            if (output == null)
            {
                throw new InvalidOperationException("Output not set");
            }

            Log.Debug("Stop");

            output.Stop();
        }

        public void Write(MediaFrame mediaFrame)
        {
            Parameter.RequiresNotNull(mediaFrame, nameof(mediaFrame));

            if (mediaFrame.MajorFormat == MajorFormat.Video)
            {
                // ShouldInclude has to run before Include or Exclude for the same timestamp,
                // because those two throw on a timestamp not above the last one recorded.
                var includeFrame = mediaFrameRateLimiter.ShouldInclude(mediaFrame.StartTime, mediaFrame.IsSyncPoint);
                if (!includeFrame)
                {
                    mediaFrameRateLimiter.Exclude(mediaFrame.StartTime, mediaFrame.IsSyncPoint);
                    return;
                }

                mediaFrameRateLimiter.Include(mediaFrame.StartTime, mediaFrame.IsSyncPoint);
            }

            output.Write(mediaFrame);
        }
    }
}
