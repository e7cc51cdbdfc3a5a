/*
 * Holds an error code string that marks an external disk as unusable for export.
 */
namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    internal class ExternalExportErrorCodes
    {
        public const string UnusableExternalDisk = "210";
    }
}
