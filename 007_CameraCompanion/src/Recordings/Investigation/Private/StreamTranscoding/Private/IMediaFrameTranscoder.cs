/*
 * Transcodes one MediaFrame per call, and a separate call flushes the decoder.
 */
using Telvonex.MediaStreaming;

namespace CameraCompanion.Recordings.Investigation.Private.StreamTranscoding.Private
{
    internal interface IMediaFrameTranscoder
    {
        void Transcode(MediaFrame mediaFrame);
        void FlushDecoder();
    }
}
