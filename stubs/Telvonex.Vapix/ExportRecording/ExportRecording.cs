// Stand-in for the maker's Vapix API (Telvonex.Vapix.ExportRecording): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.ExportRecording
{
    public enum ExportFormat
    {
        Matroska,
        Mkv,
        AdvancedStreamFormat,
        Mp4
    }

    public class ExportRecordingOptions
    {
        public ExportRecordingOptions(string recordingId, string diskId, ExportFormat exportFormat, DateTime? startTime, DateTime? stopTime, string filePath)
        {
            this.RecordingId = recordingId;
            this.DiskId = diskId;
            this.ExportFormat = exportFormat;
            this.StartTime = startTime;
            this.StopTime = stopTime;
            this.FilePath = filePath;
        }

        public string RecordingId { get; }

        public string DiskId { get; }

        public ExportFormat ExportFormat { get; }

        public DateTime? StartTime { get; }

        public DateTime? StopTime { get; }

        public string FilePath { get; }
    }

    public class ExportCgiResult<T>
    {
        public ExportCgiResult(T data, string error = null)
            : this(data, error == null ? null : new ExportCgiError(null, error))
        {
        }

        public ExportCgiResult(T data, ExportCgiError error)
        {
            this.Data = data;
            this.Error = error;
        }

        public T Data { get; }

        public ExportCgiError Error { get; }

        public bool HasError => this.Error != null;
    }

    public class ExportRecordingProperties
    {
        public ExportRecordingProperties(string recordingId, DateTime startTime, DateTime stopTime, long estimatedFileSize, ExportFormat exportFormat)
        {
            this.RecordingId = recordingId;
            this.StartTime = startTime;
            this.StopTime = stopTime;
            this.EstimatedFileSize = estimatedFileSize;
            this.ExportFormat = exportFormat;
        }

        public string RecordingId { get; }

        public DateTime StartTime { get; }

        public DateTime StopTime { get; }

        public long EstimatedFileSize { get; }

        public ExportFormat ExportFormat { get; }
    }

    public class JobStatus
    {
        public JobStatus(ExternalExportStatus status, int progress)
        {
            this.Status = status;
            this.Progress = progress;
        }

        public ExternalExportStatus Status { get; }

        public int Progress { get; }
    }

    public enum ExternalExportStatus
    {
        Fail,
        Running,
        Done
    }

    public interface IExportRecordingClient
    {
        Task<Stream> GetRecordingAsync(VapixDevice device, ExportRecordingOptions options, CancellationToken ct);

        Task<ExportCgiResult<ExportRecordingProperties>> GetExportRecordingPropertiesAsync(VapixDevice device, ExportRecordingOptions options, CancellationToken ct);

        Task<ExportCgiResult<string>> ExportRecordingToExternalDiskAsync(VapixDevice device, ExportRecordingOptions options, CancellationToken ct);

        Task<ExportCgiResult<JobStatus>> GetStatusOfExportJobAsync(VapixDevice device, string jobId, CancellationToken ct);
    }

    internal class ExportRecordingClient : IExportRecordingClient
    {
        /// <summary>The recordings the device holds, kept under Items&lt;ExportRecordingProperties&gt;("Recordings"); their contents are not kept.</summary>
        public Task<Stream> GetRecordingAsync(VapixDevice device, ExportRecordingOptions options, CancellationToken ct)
        {
            if (this.Find(device, options.RecordingId) == null)
            {
                throw new VapixException($"No recording {options.RecordingId} on {device}.", global::System.Net.HttpStatusCode.NotFound);
            }

            return Task.FromResult<Stream>(new MemoryStream());
        }

        public Task<ExportCgiResult<ExportRecordingProperties>> GetExportRecordingPropertiesAsync(VapixDevice device, ExportRecordingOptions options, CancellationToken ct)
        {
            var recording = this.Find(device, options.RecordingId);
            return Task.FromResult(recording == null
                ? new ExportCgiResult<ExportRecordingProperties>(null, $"No recording {options.RecordingId}.")
                : new ExportCgiResult<ExportRecordingProperties>(recording));
        }

        public Task<ExportCgiResult<string>> ExportRecordingToExternalDiskAsync(VapixDevice device, ExportRecordingOptions options, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            if (this.Find(device, options.RecordingId) == null)
            {
                return Task.FromResult(new ExportCgiResult<string>(null, $"No recording {options.RecordingId}."));
            }

            var jobs = state.Items<string>("ExportJobs");
            lock (jobs)
            {
                var jobId = "job" + (jobs.Count + 1);
                jobs.Add(jobId);
                return Task.FromResult(new ExportCgiResult<string>(jobId));
            }
        }

        /// <summary>An export job the device took has finished at once.</summary>
        public Task<ExportCgiResult<JobStatus>> GetStatusOfExportJobAsync(VapixDevice device, string jobId, CancellationToken ct)
        {
            var jobs = DeviceHost.Authorized(device).Items<string>("ExportJobs");
            lock (jobs)
            {
                return Task.FromResult(jobs.Contains(jobId)
                    ? new ExportCgiResult<JobStatus>(new JobStatus(ExternalExportStatus.Done, 100))
                    : new ExportCgiResult<JobStatus>(null, $"No export job {jobId}."));
            }
        }

        private ExportRecordingProperties Find(VapixDevice device, string recordingId)
        {
            var recordings = DeviceHost.Authorized(device).Items<ExportRecordingProperties>("Recordings");
            lock (recordings)
            {
                return recordings.FirstOrDefault(r => r.RecordingId == recordingId);
            }
        }
    }
}
