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
            var limits = DeviceHost.Authorized(device).Items<Recordings.Storage.StorageLimit>("StorageLimits");
            lock (limits)
            {
                IEnumerable<Recordings.Storage.StorageLimit> data = limits.Where(l => diskId == null || l.DiskId == diskId).ToList();
                return Task.FromResult(new NvrResponse<RecordingStorageResult, IEnumerable<Recordings.Storage.StorageLimit>>(RecordingStorageResult.OK, data));
            }
        }

        public Task<NvrResponse<RecordingStorageResult, object>> SetRecordingStorageLimitAsync(VapixDevice device, string diskId, long size, CancellationToken ct)
        {
            var limits = DeviceHost.Authorized(device).Items<Recordings.Storage.StorageLimit>("StorageLimits");
            lock (limits)
            {
                var used = limits.FirstOrDefault(l => l.DiskId == diskId)?.UsedSize ?? 0;
                limits.RemoveAll(l => l.DiskId == diskId);
                limits.Add(new Recordings.Storage.StorageLimit(diskId, size, used));
            }

            return Task.FromResult(new NvrResponse<RecordingStorageResult, object>(RecordingStorageResult.OK, null));
        }
    }
}
