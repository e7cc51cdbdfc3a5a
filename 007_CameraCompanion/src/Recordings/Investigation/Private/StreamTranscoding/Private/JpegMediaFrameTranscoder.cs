/*
 * Handles streams that are already JPEG by passing each frame unchanged to the output filter.
 * FlushDecoder has nothing to drain because no decoder state is kept.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming;

namespace CameraCompanion.Recordings.Investigation.Private.StreamTranscoding.Private
{
    internal class JpegMediaFrameTranscoder : IMediaFrameTranscoder
    {
        private readonly IWriteFilter<MediaFrame> outputFilter;

        public JpegMediaFrameTranscoder(IWriteFilter<MediaFrame> outputFilter)
        {
            Parameter.RequiresNotNull(outputFilter, nameof(outputFilter));

            this.outputFilter = outputFilter;
        }

        public void Transcode(MediaFrame mediaFrame)
        {
            outputFilter.Write(mediaFrame);
        }

        public void FlushDecoder()
        {
        }
    }
}
