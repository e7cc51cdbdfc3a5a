// Stand-in for the maker's Vapix API (Telvonex.Vapix.Nvr): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Nvr
{
    public class NvrResponse<TStatus, TData>
    {
        public NvrResponse(TStatus status, TData data)
        {
            this.Status = status;
            this.Data = data;
        }

        public TStatus Status { get; }

        public TData Data { get; }
    }

    public enum RecordingStorageResult
    {
        OK
    }

    public interface IRecordingStorageClient
    {
        Task<NvrResponse<RecordingStorageResult, IEnumerable<Recordings.Storage.StorageLimit>>> GetRecordingStorageLimitsAsync(VapixDevice device, CancellationToken ct, string diskId = null);

        Task<NvrResponse<RecordingStorageResult, object>> SetRecordingStorageLimitAsync(VapixDevice device, string diskId, long size, CancellationToken ct);
    }

    internal class RecordingStorageClient : IRecordingStorageClient
    {
        public Task<NvrResponse<RecordingStorageResult, IEnumerable<Recordings.Storage.StorageLimit>>> GetRecordingStorageLimitsAsync(VapixDevice device, CancellationToken ct, string diskId = null)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<NvrResponse<RecordingStorageResult, IEnumerable<Recordings.Storage.StorageLimit>>>("NvrResponse<RecordingStorageResult, IEnumerable<Recordings.Storage.StorageLimit>>"));
        }

        public Task<NvrResponse<RecordingStorageResult, object>> SetRecordingStorageLimitAsync(VapixDevice device, string diskId, long size, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<NvrResponse<RecordingStorageResult, object>>("NvrResponse<RecordingStorageResult, object>"));
        }
    }
}
