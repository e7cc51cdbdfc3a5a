// Stand-in for the maker's Vapix API (Telvonex.Vapix.ExportRecording): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NEbml.Core;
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
        /// <summary>
        /// The recordings the device holds, kept under Items&lt;ExportRecordingProperties&gt;("Recordings"); their contents are
        /// not kept but computed: the part of the recording between the export's start and stop, as Matroska with one H.264
        /// track of the size the device lists the recording with (Items&lt;VapixRecording&gt;("RecordingList")); the recording
        /// has a frame each 1/frame rate from its start (the listed rate, else one a second) and a sync point each second, and
        /// the export begins with the frame in effect at its start, at that start and as a sync point (so a span of 1 ms
        /// carries that frame). A frame's bytes name the recording and its frame, not real video.
        /// </summary>
        public Task<Stream> GetRecordingAsync(VapixDevice device, ExportRecordingOptions options, CancellationToken ct)
        {
            var recording = this.Find(device, options.RecordingId);
            if (recording == null)
            {
                throw new VapixException($"No recording {options.RecordingId} on {device}.", global::System.Net.HttpStatusCode.NotFound);
            }

            var listed = DeviceHost.Of(device).Items<Recordings.VapixRecording>("RecordingList");
            Recordings.VapixRecording shape;
            lock (listed)
            {
                shape = listed.FirstOrDefault(r => r.RecordingId == recording.RecordingId);
            }

            var rate = shape?.FrameRate > 0 ? shape.FrameRate : 1;
            var from = options.StartTime > recording.StartTime ? options.StartTime.Value : recording.StartTime;
            var to = options.StopTime < recording.StopTime ? options.StopTime.Value : recording.StopTime;
            var stream = new MemoryStream();
            var writer = new EbmlWriter(stream);
            using (var header = writer.StartMasterElement(VInt.FromEncoded(0x1A45DFA3)))
            {
                header.WriteAscii(VInt.FromEncoded(0x4282), "matroska");
            }

            using (var segment = writer.StartMasterElement(VInt.FromEncoded(0x18538067)))
            {
                using (var info = segment.StartMasterElement(VInt.FromEncoded(0x1549A966)))
                {
                    info.Write(VInt.FromEncoded(0x2AD7B1), 1000000UL);
                    info.Write(VInt.FromEncoded(0x4461), from);
                }

                using (var tracks = segment.StartMasterElement(VInt.FromEncoded(0x1654AE6B)))
                using (var track = tracks.StartMasterElement(VInt.FromEncoded(0xAE)))
                {
                    track.Write(VInt.FromEncoded(0xD7), 1UL);
                    track.Write(VInt.FromEncoded(0x83), 1UL);
                    track.WriteAscii(VInt.FromEncoded(0x86), "V_MPEG4/ISO/AVC");
                    using (var video = track.StartMasterElement(VInt.FromEncoded(0xE0)))
                    {
                        video.Write(VInt.FromEncoded(0xB0), (ulong)(shape?.Width ?? 0));
                        video.Write(VInt.FromEncoded(0xBA), (ulong)(shape?.Height ?? 0));
                    }
                }

                // The frame in effect at the span's start comes first, at that start and as a sync point; then the frames
                // that fall within the span, at their times in the recording. The first is found on the frames' own whole
                // ticks, so a span that starts on a frame begins with that frame.
                var offset = (from - recording.StartTime).Ticks;
                var first = (long)Math.Floor(offset * rate / TimeSpan.TicksPerSecond);
                while ((long)((first + 1) * TimeSpan.TicksPerSecond / rate) <= offset)
                {
                    first++;
                }

                for (var frame = first; ; frame++)
                {
                    var time = frame == first ? from : recording.StartTime.AddTicks((long)(frame * TimeSpan.TicksPerSecond / rate));
                    if (time >= to)
                    {
                        break;
                    }

                    using (var cluster = segment.StartMasterElement(VInt.FromEncoded(0x1F43B675)))
                    {
                        var text = global::System.Text.Encoding.UTF8.GetBytes($"{recording.RecordingId} frame {frame}");
                        var block = new byte[] { 0x81, 0, 0, frame == first || frame % Math.Max(1, (int)rate) == 0 ? (byte)0x80 : (byte)0 }.Concat(text).ToArray();
                        cluster.Write(VInt.FromEncoded(0xE7), (ulong)(time - from).TotalMilliseconds);
                        cluster.Write(VInt.FromEncoded(0xA3), block);
                    }
                }
            }

            stream.Position = 0;
            return Task.FromResult<Stream>(stream);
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
