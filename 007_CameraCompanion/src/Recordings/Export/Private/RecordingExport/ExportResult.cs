/*
 * Gives the overall outcome of an export run: all succeeded, all or some failed, cancelled, or a
 * disk or recorder problem.
 */
namespace CameraCompanion.Recordings.Export.Private.RecordingExport
{
    internal enum ExportResult
    {
        MediaRuntimeException,
        AllExportsFailed,
        OneOrMoreFailed,
        AllExportsSuccessful,
        Canceled,
        UnusableExternalDisk,
        NoContactWithRecorder
    }
}
