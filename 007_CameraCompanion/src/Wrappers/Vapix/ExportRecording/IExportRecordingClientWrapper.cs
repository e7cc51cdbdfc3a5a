/*
 * Exports recordings from a Device: downloading one as a Stream, reading its properties, exporting
 * to external storage, and reading a job's progress by job id. The calls other than the download
 * wrap their results in ExportCgiResult.
 */
namespace CameraCompanion.Wrappers.Vapix.ExportRecording
{
    using Telvonex.Vapix.ExportRecording;
    using CameraCompanion.Devices;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IExportRecordingClientWrapper
    {
        Task<Stream> GetRecordingAsync(Device device, ExportRecordingRequest exportRecordingRequest, CancellationToken ct);
        Task<ExportCgiResult<ExportRecordingProperties>> GetRecordingPropertiesAsync(Device device, ExportRecordingRequest exportRecordingRequest, CancellationToken ct);
        Task<ExportCgiResult<string>> ExportToExternalAsync(Device device, ExportRecordingRequest exportRecordingRequest, CancellationToken ct);
        Task<ExportCgiResult<JobStatus>> GetJobProgressAsync(Device device, string jobId, CancellationToken ct);
    }
}
