/*
 * Gives the outcome of exporting a single item, with failure kinds that match several overall
 * ExportResult values.
 */
namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    internal enum IndividualExportResult
    {
        Successful,
        MediaRuntimeException,
        Failed,
        UnusableExternalDisk,
        NoContactWithRecorder,
    }
}
