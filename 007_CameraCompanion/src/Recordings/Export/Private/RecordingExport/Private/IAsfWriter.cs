/*
 * Write filter for media frames, adding no members to IWriteFilter.
 */
using Telvonex.MediaStreaming;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    internal interface IAsfWriter : IWriteFilter<MediaFrame>
    {
    }
}
