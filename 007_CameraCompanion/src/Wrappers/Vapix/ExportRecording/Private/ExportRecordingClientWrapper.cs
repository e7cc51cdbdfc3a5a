/*
 * Exposes recording export operations on a device through the VAPIX export-recording client. Each
 * method checks its arguments and converts the Device to a VAPIX device. The three recording
 * operations then rebuild ExportRecordingOptions from the caller's ExportRecordingRequest, with
 * the format fixed to Matroska. Fetching a recording as a stream and querying its properties drop
 * the request's file path, while exporting to external storage forwards it. Job progress needs
 * only a job ID.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.ExportRecording;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Wrappers.Vapix.ExportRecording.Private
{
    internal class ExportRecordingClientWrapper : IExportRecordingClientWrapper
    {
        private readonly IExportRecordingClient exportRecordingClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public ExportRecordingClientWrapper(IExportRecordingClient exportRecordingClient, IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.exportRecordingClient = exportRecordingClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        /// <summary>
        /// Start and stop times go through unchanged, so a null stop time reaches the client as
        /// null. The request's FilePath is ignored here.
        /// </summary>
        public async Task<System.IO.Stream> GetRecordingAsync(Device device, ExportRecordingRequest exportRecordingRequest, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(exportRecordingRequest, nameof(exportRecordingRequest));

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            var options = new ExportRecordingOptions(
                exportRecordingRequest.RecordingId,
                exportRecordingRequest.DiskId,
                exportFormat: ExportFormat.Matroska,
                exportRecordingRequest.StartTime,
                exportRecordingRequest.StopTime,
                filePath: null);

            return await exportRecordingClient.GetRecordingAsync(vapixDevice, options, ct);
        }

        /// <summary>
        /// Uses options identical to GetRecordingAsync's for the same request. A change to one
        /// options builder should be mirrored in the other so the properties and the stream keep
        /// describing the same export.
        /// </summary>
        public async Task<ExportCgiResult<ExportRecordingProperties>> GetRecordingPropertiesAsync(Device device, ExportRecordingRequest exportRecordingRequest, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(exportRecordingRequest, nameof(exportRecordingRequest));

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            var options = new ExportRecordingOptions(
                exportRecordingRequest.RecordingId,
                exportRecordingRequest.DiskId,
                exportFormat: ExportFormat.Matroska,
                exportRecordingRequest.StartTime,
                exportRecordingRequest.StopTime,
                filePath: null);

            return await exportRecordingClient.GetExportRecordingPropertiesAsync(vapixDevice, options, ct);
        }

        /// <summary>
        /// This is the only operation that passes the request's FilePath. A request built without
        /// one, which defaults to null, sends null here as well.
        /// </summary>
        public async Task<ExportCgiResult<string>> ExportToExternalAsync(Device device, ExportRecordingRequest exportRecordingRequest, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(exportRecordingRequest, nameof(exportRecordingRequest));

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            var options = new ExportRecordingOptions(
                exportRecordingRequest.RecordingId,
                exportRecordingRequest.DiskId,
                exportFormat: ExportFormat.Matroska,
                exportRecordingRequest.StartTime,
                exportRecordingRequest.StopTime,
                exportRecordingRequest.FilePath);

            return await exportRecordingClient.ExportRecordingToExternalDiskAsync(vapixDevice, options, ct);
        }

        /// <summary>
        /// Takes no ExportRecordingRequest. The device and job ID alone select the export job, and
        /// its status comes back wrapped in the client's result type.
        /// </summary>
        public async Task<ExportCgiResult<JobStatus>> GetJobProgressAsync(Device device, string jobId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(jobId, nameof(jobId));

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);

            return await exportRecordingClient.GetStatusOfExportJobAsync(vapixDevice, jobId, ct);
        }
    }
}
