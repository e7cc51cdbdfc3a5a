/*
 * Decides frame by frame whether a video stream stays within a frames-per-second limit, using one
 * moving average over included frames and one over every reported sync point. Callers ask
 * ShouldInclude, then report the outcome with Include or Exclude. Only those two record the
 * timestamp, and each needs it strictly later than the last. After Reset and after any exclusion,
 * the limiter waits for a sync point and drops every non-sync frame until then.
 */
using System;
using System.Globalization;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;

namespace CameraCompanion.Media.Streaming.Private
{
    internal class MediaFrameRateLimiter : IMediaFrameRateLimiter
    {
        private readonly FrameRateCalculator effectiveFrameRateCalculator;
        /// <summary>
        /// Fed by both Include and Exclude, so it measures the sync-point rate of the source rather
        /// than of the output.
        /// </summary>
        private readonly FrameRateCalculator syncPointFrameRateCalculator;
        private readonly ILog log = Log.Create();

        private double limit;
        private bool isWaitingForSyncPoint;
        private DateTime latestTimestamp;

        public MediaFrameRateLimiter(double effectiveSmoothingFactor = 0.03d, double syncPointSmoothingFactor = 0.3d)
        {
            Parameter.Requires(effectiveSmoothingFactor >= 0);
            Parameter.Requires(effectiveSmoothingFactor <= 1);
            Parameter.Requires(syncPointSmoothingFactor >= 0);
            Parameter.Requires(syncPointSmoothingFactor <= 1);

            effectiveFrameRateCalculator = new FrameRateCalculator(effectiveSmoothingFactor);
            syncPointFrameRateCalculator = new FrameRateCalculator(syncPointSmoothingFactor);

            Reset();
        }

        public double Limit
        {
            get => limit;
            set
            {
                Parameter.Requires(value > 0);

                log.Debug("Set video frame rate limit: {0:F1} fps", value);

                limit = value;
            }
        }

        /// <summary>
        /// Set on the first exclusion; Reset does not clear it.
        /// </summary>
        public bool IsFrameRateLimited { get; private set; }

        public void Include(DateTime timestamp, bool isSyncPoint)
        {
            ThrowIfDecreasingTimestamp(timestamp);

            // ShouldInclude never approves a non-sync frame in this state, so reaching here means
            // the caller included one anyway.
            if (isWaitingForSyncPoint && !isSyncPoint)
            {
                throw new MediaException("Received non sync point when waiting for sync point.");
            }

            isWaitingForSyncPoint = false;

            LogIncludingFrame(timestamp, isSyncPoint);

            effectiveFrameRateCalculator.Append(timestamp);
            if (isSyncPoint)
            {
                syncPointFrameRateCalculator.Append(timestamp);
            }

            latestTimestamp = timestamp;
        }

        public void Exclude(DateTime timestamp, bool isSyncPoint)
        {
            ThrowIfDecreasingTimestamp(timestamp);

            if (isSyncPoint)
            {
                syncPointFrameRateCalculator.Append(timestamp);
            }

            var evaluatedFrameRate = effectiveFrameRateCalculator.EvaluateAppend(timestamp);
            LogExcludingFrame(timestamp, isSyncPoint, evaluatedFrameRate);

            isWaitingForSyncPoint = true;
            IsFrameRateLimited = true;

            latestTimestamp = timestamp;
        }

        public bool ShouldInclude(DateTime timestamp, bool isSyncPoint)
        {
            // A sync point ends any wait before the rate checks run, so ShouldInclude changes
            // state on this path.
            if (isSyncPoint)
            {
                isWaitingForSyncPoint = false;
            }

            if (isWaitingForSyncPoint)
            {
                return false;
            }

            ThrowIfDecreasingTimestamp(timestamp);

            // Example with a 10 fps limit, a 30 fps source and one sync point per second. The
            // first sync point passes because no rate exists yet. The next frame, 33 ms later,
            // evaluates to 30 fps and is excluded, which starts a wait. The following non-sync
            // frames are rejected early. The next sync point evaluates to 1 fps and passes, so
            // output settles near one frame per second.
            var evaluatedFrameRate = effectiveFrameRateCalculator.EvaluateAppend(timestamp);
            var isFrameRateExceeded = isSyncPoint && ShouldExcludeSyncPoint(syncPointFrameRateCalculator.EvaluateAppend(timestamp), evaluatedFrameRate);
            if (isFrameRateExceeded)
            {
                return false;
            }

            isFrameRateExceeded = !isSyncPoint && ShouldExcludeNonSyncPoint(evaluatedFrameRate);
            return !isFrameRateExceeded;
        }

        public void Reset()
        {
            effectiveFrameRateCalculator.Reset();
            syncPointFrameRateCalculator.Reset();

            isWaitingForSyncPoint = true;
            latestTimestamp = DateTime.MinValue;
        }

        private void LogIncludingFrame(DateTime timestamp, bool isSyncPoint)
        {
            log.Trace(() => string.Format(
                CultureInfo.InvariantCulture,
                "Including {0:HH:mm:ss.fffffff}, sync point {1}, effective rate {2:F2}, sync rate: {3:F2}",
                timestamp,
                isSyncPoint,
                effectiveFrameRateCalculator.CurrentFrameRate,
                syncPointFrameRateCalculator.CurrentFrameRate));
        }

        private void LogExcludingFrame(DateTime timestamp, bool isSyncPoint, double evaluatedFrameRate)
        {
            log.Trace(() => string.Format(
                CultureInfo.InvariantCulture,
                "Excluding {0:HH:mm:ss.fffffff}, sync point {1}, effective rate {2:F2}, sync rate: {3:F2}",
                timestamp,
                isSyncPoint,
                evaluatedFrameRate,
                syncPointFrameRateCalculator.CurrentFrameRate));
        }

        /// <summary>
        /// A sync point is dropped only if both rates would exceed the limit, so it is kept
        /// whenever either rate is still under it.
        /// </summary>
        private bool ShouldExcludeSyncPoint(double evaluatedSyncPointFrameRate, double evaluatedFrameRate)
        {
            return evaluatedSyncPointFrameRate > Limit && evaluatedFrameRate > Limit;
        }

        /// <summary>
        /// A non-sync frame is dropped if the current sync-point rate is already over the limit, or
        /// if keeping the frame would push the effective rate over it.
        /// </summary>
        private bool ShouldExcludeNonSyncPoint(double evaluatedFrameRate)
        {
            return syncPointFrameRateCalculator.CurrentFrameRate > Limit || evaluatedFrameRate > Limit;
        }

        private void ThrowIfDecreasingTimestamp(DateTime timestamp)
        {
            // Equal timestamps count as decreasing and throw too.
            if (timestamp <= latestTimestamp)
            {
                throw new MediaException("Timestamp {0:HH:mm:ss.fffffff} should be higher than latest timestamp {1:HH:mm:ss.fffffff}.", timestamp, latestTimestamp);
            }
        }
    }
}
