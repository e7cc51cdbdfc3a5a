/*
 * Declares building a recording filter thread from a Matroska stream into an output filter; audio
 * is kept by default.
 */
using Telvonex.MediaStreaming;
using System.IO;

namespace CameraCompanion.Media.Streaming
{
    public interface IFilterThreadProvider
    {
        MediaFrameFilterThread CreateRecordingFilterThread(Stream matroskaStream, IWriteFilter<MediaFrame> outputFilter, bool discardAudio = false);
    }
}
