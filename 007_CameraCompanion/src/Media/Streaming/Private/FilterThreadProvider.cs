/*
 * Assembles a chain that turns a Matroska byte stream into media frames on a dedicated thread.
 * Bytes are read in blocks of at least 64 KiB and parsed into AVC1 video and WAVE audio frames.
 * Frames then pass a filter that keeps start times increasing, and go either straight to the
 * caller's output or through an audio discarder first. The time filter reports adjusted frames to
 * OnTimeModified, which logs decreasing times every time and duplicates once until the next
 * creation.
 */
using System;
using System.IO;
using System.Threading;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.Containers.Matroska;
using Common.Telemetry;

namespace CameraCompanion.Media.Streaming.Private
{
    internal class FilterThreadProvider : IFilterThreadProvider
    {
        /// <summary>
        /// Minimum size of data read. Assuming that the matroska source header is only read once per data read, larger
        /// values should improve performance.
        /// </summary>
        private const uint MinimumReadBufferLength = 65536;

        private readonly Func<IAudioDiscarder> audioDiscarderProvider;
        private readonly Func<Action<MediaFrame, DateTime, DateTime>, IEnsureIncreasingTimeFilter> ensureIncreasingTimeFilterProvider;
        /// <summary>
        /// Shared by every thread this instance creates and reset in CreateRecordingFilterThread,
        /// so the duplicate warning fires at most once between two creations.
        /// </summary>
        private bool hasLoggedDuplicateTimestamp;

        public FilterThreadProvider(
            IMediaStreamingConfigurationSetting mediaStreamingConfigurationSetting,
            Func<IRtspUrlBuilder> rtspUrlBuilderProvider,
            Func<IAudioDiscarder> audioDiscarderProvider,
            Func<Action<MediaFrame, DateTime, DateTime>, IEnsureIncreasingTimeFilter> ensureIncreasingTimeFilterProvider)
        {
            Parameter.RequiresNotNull(mediaStreamingConfigurationSetting);
            Parameter.RequiresNotNull(rtspUrlBuilderProvider);

            this.audioDiscarderProvider = audioDiscarderProvider;
            this.ensureIncreasingTimeFilterProvider = ensureIncreasingTimeFilterProvider;
        }

        public MediaFrameFilterThread CreateRecordingFilterThread(Stream matroskaStream, IWriteFilter<MediaFrame> outputFilter, bool discardAudio = false)
        {
            Parameter.RequiresNotNull(matroskaStream);
            Parameter.RequiresNotNull(outputFilter);

            hasLoggedDuplicateTimestamp = false;

            // The source's dispose action disposes matroskaStream, so disposing the source also
            // disposes the stream.
            var matroskaStreamSource = new SourceReadFilter(matroskaStream.Read, stopAction: null, disposeAction: matroskaStream.Dispose);

            var matroskaStreamReader = new MatroskaStreamReader(DirectShowMediaSubtype.AVC1, DirectShowMediaSubtype.WAVE, true)
            {
                Input = new BufferingDataSpanReader(MinimumReadBufferLength) { Input = matroskaStreamSource }
            };

            // The discarder is created and wired to the output on every call, but it only sits in
            // the chain when discardAudio is true.
            var audioDiscarder = audioDiscarderProvider.Invoke();
            audioDiscarder.Output = outputFilter;

            var ensureIncreasingTimeFilter = ensureIncreasingTimeFilterProvider.Invoke(OnTimeModified);
            ensureIncreasingTimeFilter.Output = discardAudio ? audioDiscarder : outputFilter;

            // The source, reader and time filter become the thread's Source, Input and Output, and
            // the thread runs at above-normal priority.
            var filterThread = new MediaFrameFilterThread(ThreadPriority.AboveNormal)
            {
                ThreadName = nameof(FilterThread<MediaFrame>),
                Source = matroskaStreamSource,
                Input = matroskaStreamReader,
                Output = ensureIncreasingTimeFilter
            };

            return filterThread;
        }

        private void OnTimeModified(MediaFrame mediaFrame, DateTime previousStartTime, DateTime newStartTime)
        {
            // A start time below the previously written one is a real reversal, so it is logged as
            // an error and tracked on every occurrence. Any other adjustment is treated as a
            // duplicate timestamp.
            if (mediaFrame.StartTime < previousStartTime)
            {
                var error = $"Decreasing frames found in: {mediaFrame}. Previous written StartTime: {previousStartTime:HH:mm:ss.fffffff}. New start time {newStartTime:HH:mm:ss.fffffff}";
                Log.Error(error);
                Track.FollowUpEvent($"ERROR: {error}", label: TelemetryLabel.FilterThreadProvider);
                return;
            }

            if (hasLoggedDuplicateTimestamp)
            {
                return;
            }

            var log = $"Duplicate frames found in: {mediaFrame}. Previous written StartTime: {previousStartTime:HH:mm:ss.fffffff}. New start time {newStartTime:HH:mm:ss.fffffff}";
            Log.Warn(log);
            Track.FollowUpEvent(log, label: TelemetryLabel.FilterThreadProvider);
            hasLoggedDuplicateTimestamp = true;
        }
    }
}
