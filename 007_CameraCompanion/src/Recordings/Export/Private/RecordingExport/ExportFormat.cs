/*
 * Lists the two container formats an export can be written in: ASF or MP4.
 */
namespace CameraCompanion.Recordings.Export.Private.RecordingExport
{
    internal enum ExportFormat
    {
        Asf,
        Mp4
    }
}
