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
    public class ExportRecordingOptions
    {
    }

    public class ExportCgiResult<T>
    {
    }

    public class ExportRecordingProperties
    {
    }

    public class JobStatus
    {
    }

    public enum ExternalExportStatus
    {
        Fail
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
        public Task<Stream> GetRecordingAsync(VapixDevice device, ExportRecordingOptions options, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<Stream>("Stream"));
        }

        public Task<ExportCgiResult<ExportRecordingProperties>> GetExportRecordingPropertiesAsync(VapixDevice device, ExportRecordingOptions options, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<ExportCgiResult<ExportRecordingProperties>>("ExportCgiResult<ExportRecordingProperties>"));
        }

        public Task<ExportCgiResult<string>> ExportRecordingToExternalDiskAsync(VapixDevice device, ExportRecordingOptions options, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<ExportCgiResult<string>>("ExportCgiResult<string>"));
        }

        public Task<ExportCgiResult<JobStatus>> GetStatusOfExportJobAsync(VapixDevice device, string jobId, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<ExportCgiResult<JobStatus>>("ExportCgiResult<JobStatus>"));
        }
    }
}
