/*
 * Takes media frames as a write filter; the interface adds nothing to its base.
 */
using Telvonex.MediaStreaming;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    internal interface IMp4Writer : IWriteFilter<MediaFrame>
    {
    }
}
