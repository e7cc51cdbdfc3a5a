/*
 * Declares a MediaFrame write filter that exposes the JPEG frames it has gathered as a list.
 */
using System.Collections.Generic;
using Telvonex.MediaStreaming;

namespace CameraCompanion.Recordings.Investigation.Private.StreamTranscoding.Private
{
    internal interface IMediaFrameReceiver : IWriteFilter<MediaFrame>
    {
        IList<JpegFrame> Frames { get; }
    }
}
