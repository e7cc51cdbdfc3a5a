/*
 * Creates a transcoder for a given video media type and video information, set to write into the
 * given output filter.
 */
using Telvonex.MediaStreaming;

namespace CameraCompanion.Recordings.Investigation.Private.StreamTranscoding.Private
{
    internal interface IMediaFrameTranscoderProvider
    {
        IMediaFrameTranscoder CreateTranscoder(TelvonexMediaType videoMediaType, VideoInformation videoInformation, IWriteFilter<MediaFrame> outputFilter);
    }
}
