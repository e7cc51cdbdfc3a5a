/*
 * Chooses, asynchronously, the ExportFormat to use for a given camera.
 */
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport
{
    interface IExportFormatService
    {
        Task<ExportFormat> GetExportFormatAsync(Camera camera);
    }
}
