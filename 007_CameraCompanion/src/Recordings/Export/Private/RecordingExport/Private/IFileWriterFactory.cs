/*
 * Creates a write filter that accepts MediaFrame objects, configured by FileWriterParameters.
 */
using Telvonex.MediaStreaming;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    interface IFileWriterFactory
    {
        IWriteFilter<MediaFrame> GetFileWriter(FileWriterParameters parameters);
    }
}
