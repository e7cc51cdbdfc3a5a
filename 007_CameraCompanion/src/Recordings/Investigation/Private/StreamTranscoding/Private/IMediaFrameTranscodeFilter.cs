/*
 * Declares a MediaFrame write filter whose settable Output is the next filter it writes to.
 */
using Telvonex.MediaStreaming;

namespace CameraCompanion.Recordings.Investigation.Private.StreamTranscoding.Private
{
    internal interface IMediaFrameTranscodeFilter : IWriteFilter<MediaFrame>
    {
        IWriteFilter<MediaFrame> Output { get; set; }
    }
}
