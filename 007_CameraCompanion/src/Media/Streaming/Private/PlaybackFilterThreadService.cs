/*
 * Plays a stored recording to a client. It requests the recording from the device as a Matroska
 * stream, starting at the recording start plus an optional offset, and runs that stream through a
 * filter thread whose output is written to the client's data channel. Data flows from the stream's
 * Read method through a source filter, a buffering reader and a Matroska parser into the writer
 * chain. That chain pre-rolls to the start time, adds stream information, extracts video info,
 * handles the end of stream and serialises frames to the channel.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.Containers.Matroska;
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.ServerClientConnection;
using CameraCompanion.Media.StreamingSessions;
using CameraCompanion.Wrappers.Vapix.ExportRecording;

namespace CameraCompanion.Media.Streaming.Private
{
    internal class PlaybackFilterThreadService : IPlaybackFilterThreadService
    {
        /// <summary>
        /// Buffer length given to the stream info writer, together with the duration and initial
        /// position.
        /// </summary>
        private static readonly TimeSpan PlaybackBufferSize = TimeSpan.FromSeconds(4);

        private const uint MinimumReadBufferLength = 65536;
        
        private readonly IExportRecordingClientWrapper exportRecordingClientWrapper;
        private readonly Func<IFilterThread, IFilterChainRunner> filterChainProvider;

        public PlaybackFilterThreadService(IExportRecordingClientWrapper exportRecordingClientWrapper, Func<IFilterThread, IFilterChainRunner> filterChainProvider)
        {
            this.exportRecordingClientWrapper = exportRecordingClientWrapper;
            this.filterChainProvider = filterChainProvider;
        }

        public async Task RunAsync(PlaybackConnectionPoint playbackConnectionPoint, TimeSpan? startOffset, IExtendedDataChannel dataChannel, CancellationToken ct)
        {
            Parameter.RequiresNotNull(playbackConnectionPoint);
            Parameter.RequiresNotNull(dataChannel);

            // Addition binds tighter than ??, so a null offset makes the sum null and the plain
            // recording start time is used instead.
            var startTime = playbackConnectionPoint.PlaybackConfiguration.RecordingStartTime + startOffset ?? playbackConnectionPoint.PlaybackConfiguration.RecordingStartTime;
            
            var filterThread = new MediaFrameFilterThread(ThreadPriority.AboveNormal)
            {
                ThreadName = "FilterThread"
            };
            
            var targetWriter = new TargetWriter();
            // The target writer reaches the filter thread through a delegate, so it can interrupt
            // the thread when the client's connection closes.
            var targetWriteFilter = new TargetWriteFilter(new Telvonex.MediaStreaming.TargetWriter((bytes, offset, count) =>
                    targetWriter.Write(dataChannel, () => filterThread, bytes, offset, count, ct)));
            var firstWriteFilterInChain = CreateWriterChain(playbackConnectionPoint, targetWriteFilter, startTime);
            var request = new ExportRecordingRequest(playbackConnectionPoint.PlaybackConfiguration.RecordingIdentifier,
                                                     playbackConnectionPoint.PlaybackConfiguration.DiskId,
                                                     startTime,
                                                     stopTime: null);

            // The recording stream is disposed when the filter chain finishes or throws.
            using (var matroskaStream = await exportRecordingClientWrapper.GetRecordingAsync(playbackConnectionPoint.PlaybackConfiguration.Device, request, ct))
            {
                var sourceReader = new SourceReadFilter(matroskaStream.Read, null, null);

                var bufferingSpanReader = new BufferingDataSpanReader(MinimumReadBufferLength)
                {
                    Input = sourceReader,
                };

                var reader = new MatroskaStreamReader(DirectShowMediaSubtype.Unknown, DirectShowMediaSubtype.Mpeg4Audio, true)
                {
                    Input = bufferingSpanReader,
                };

                // The source filter is given to the thread directly and also sits at the bottom of
                // the reader stack that feeds the Matroska parser.
                filterThread.Source = sourceReader;
                filterThread.Input = reader;
                filterThread.Output = firstWriteFilterInChain;

                await filterChainProvider(filterThread).ExecuteAsync(ct);
            }
        }

        /// <summary>
        /// The chain is built from its last filter backwards, because each filter receives its
        /// successor through Output; the returned pre-roller is the entry point. Frames pass
        /// through the pre-roller, stream info writer, video info receiver, end-of-stream writer
        /// and frame stream writer, then reach the target writer.
        /// </summary>
        private static IWriteFilter<MediaFrame> CreateWriterChain(PlaybackConnectionPoint playbackConnectionPoint, TargetWriteFilter targetWriteFilter, DateTime startTime)
        {
            var frameWriterFilter = new MediaFrameStreamWriter()
            {
                Output = targetWriteFilter,
            };

            var endOfStreamFrameWriter = new EndOfStreamFrameWriter()
            {
                Output = frameWriterFilter,
            };

            var videoInfoReceiver = new VideoInfoReceiver()
            {
                Output = endOfStreamFrameWriter,
            };

            // The handler removes itself after its first call, so the video info callback fires
            // once per chain.
            videoInfoReceiver.VideoInfoReceived += OneTimeEventHandlerWhenDiscardedOccurs(playbackConnectionPoint.VideoInfoAction, videoInfoReceiver);

            var streamInfoWriter = new StreamInfoWriter(playbackConnectionPoint.PlaybackConfiguration.Duration, playbackConnectionPoint.PlaybackConfiguration.InitialPosition, 1.0, PlaybackBufferSize)
            {
                Output = videoInfoReceiver,
            };

            return new FramePreRoller(startTime) { Output = streamInfoWriter, VerifyTimestamps = false };
        }

         /// <summary>
         /// Builds a handler that passes the sensor-to-video transform elements to the callback,
         /// unsubscribes itself from the receiver and then logs both transform matrices. A local
         /// function is used so the handler can refer to itself when it unsubscribes.
         /// </summary>
         private static EventHandler<VideoInfoEventArgs> OneTimeEventHandlerWhenDiscardedOccurs(Action<VideoInformation> videoInfoAction, VideoInfoReceiver videoInfoReceiver)
         {
            [SuppressMessage("ReSharper", "AccessToModifiedClosure")]
            void VideoInfoEventHandler(object s, VideoInfoEventArgs e)
            {
                videoInfoAction(new VideoInformation(e.VideoInfo.TransformSensorToVideo.Elements));

                videoInfoReceiver.VideoInfoReceived -= VideoInfoEventHandler;
                
                Log.Debug($"Matrix relative to sensor: {e.VideoInfo.TransformSensorToVideo?.MatrixText}");
                Log.Debug($"Matrix relative to rotation: {e.VideoInfo.TransformMetadataToVideo?.MatrixText}");
            }
            return VideoInfoEventHandler;
         }
    }
}
