/*
 * Writes MediaFrame objects and camera file attributes to a file. Start takes the format, path and
 * whether to sign, with signaturePassword defaulting to null, and Stop ends the writing.
 */
using Telvonex.MediaStreaming;
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    interface IMediaFileWriter
    {
        void Start(ExportFormat fileFormat, string filePath, bool shouldAddSignature, string signaturePassword = null);
        void Stop();
        void WriteFileAttributes(Camera camera, string cameraName, FileAttributes fileAttributes);
        void WriteMediaFrame(MediaFrame mediaFrame);
    }
}
