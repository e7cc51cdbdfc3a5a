/*
 * Media exception with a fixed message, used when the Windows Media Format Runtime is not
 * available.
 */
using Telvonex.MediaStreaming;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport
{
    internal class MediaRuntimeException : MediaException
    {
        public MediaRuntimeException() 
            : base("Windows Media Format Runtime is not available.")
        {
        }
    }
}
