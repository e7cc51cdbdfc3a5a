/*
 * Copies a file player into a destination folder, reports success as a bool, and can clean that
 * folder up.
 */
using System.Threading.Tasks;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    interface IFilePlayerExporter
    {
        Task<bool> CopyFilePlayerAsync(string destinationFolder);
        void CleanupDestinationFolder(string destinationFolder);
    }
}
