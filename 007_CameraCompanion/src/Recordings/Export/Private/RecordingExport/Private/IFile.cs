/*
 * Deletes a file if it exists and returns a bool result.
 */
namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    interface IFile
    {
        bool DeleteIfExisting();
    }
}
