/*
 * Passes every media frame on unchanged while tracking how far the stream has advanced in media
 * time and reporting that advance in increments. Write widens the span between the first and
 * highest content-frame start times, and CheckProgress reports the growth once it reaches
 * progressInterval; Stop reports what is left, so the increments add up to the whole span. Start
 * resets the tracking and requires Output to be set first.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.MediaStreaming;

namespace CameraCompanion.Media.Streaming
{
    public class ProgressReportFilter : IWriteFilter<MediaFrame>
    {
        private readonly TimeSpan progressInterval;
        private readonly IProgressProducer<TimeSpan> progress;

        private IWriteFilter<MediaFrame> output;

        private DateTime? firstTimestamp;

        private DateTime? highestTimestamp;

        /// <summary>
        /// Span already reported, measured from firstTimestamp.
        /// </summary>
        private TimeSpan latestProgressPosition;

        public ProgressReportFilter(TimeSpan progressInterval, IProgressProducer<TimeSpan> progress)
        {
            Parameter.RequiresNotNull(progress, nameof(progress));

            this.progressInterval = progressInterval;
            this.progress = progress;
        }

        public IWriteFilter<MediaFrame> Output
        {
            get
            {
                return output;
            }
            set
            {
                // Output can be assigned only once; any later assignment throws, even with the
                // same filter.
                if (output != null)
                {
                    throw new InvalidOperationException("Output filter already set.");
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

            firstTimestamp = null;
            highestTimestamp = null;
            latestProgressPosition = TimeSpan.Zero;
            output.Start();
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo("ProgressReportFilter", GetHashCode());
        }

        public void Stop()
        {
            if (highestTimestamp != null && firstTimestamp != null)
            {
                // Example: with a 1 s interval and content frames 0, 1.2 and 2.0 s after the
                // first, the second frame reported 1.2 s, and Stop reports 2.0 − 0 − 1.2 = 0.8 s,
                // even when that remainder is zero.
                TimeSpan progressPosition = highestTimestamp.Value - firstTimestamp.Value - latestProgressPosition;
                progress.Report(progressPosition);
            }

            Log.Debug("Stop");

            output.Stop();
        }

        public void Write(MediaFrame mediaItem)
        {
            Parameter.RequiresNotNull(mediaItem);

            // Frames of other major formats are forwarded but do not move progress.
            if (IsContentFrame(mediaItem))
            {
                // While highestTimestamp is null the lifted comparison is false, so the first
                // content frame sets it; frames arriving with earlier times leave it unchanged.
                highestTimestamp = highestTimestamp > mediaItem.StartTime ? highestTimestamp : mediaItem.StartTime;

                if (firstTimestamp == null)
                {
                    firstTimestamp = mediaItem.StartTime;
                }

                CheckProgress();
            }

            output.Write(mediaItem);
        }

        private static bool IsContentFrame(MediaFrame mediaFrame)
        {
            return mediaFrame.MajorFormat == MajorFormat.Video
                   || mediaFrame.MajorFormat == MajorFormat.Audio
                   || mediaFrame.MajorFormat == MajorFormat.Text;
        }

        private void CheckProgress()
        {
            if (!highestTimestamp.HasValue || !firstTimestamp.HasValue)
            {
                return;
            }

            TimeSpan progressPosition = highestTimestamp.Value - firstTimestamp.Value;

            // With a zero interval every content frame reports, including zero differences.
            if ((progressPosition - latestProgressPosition) >= progressInterval)
            {
                TimeSpan difference = progressPosition - latestProgressPosition;
                latestProgressPosition = progressPosition;

                progress.Report(difference);
            }
        }
    }
}
