// Stand-in for the maker's Vapix API (Telvonex.Vapix.Nvr.Storage.Volume): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Nvr.Storage.Volume
{
    public class NvrDiskResponse
    {
        public NvrDiskResponse(NvrDiskResult status)
        {
            this.Status = status;
        }

        public NvrDiskResult Status { get; }
    }

    public enum NvrDiskResult
    {
        Ok,
        Error,
        UnableToAddSameStorageTwice
    }

    public class StorageVolumesResponse
    {
        public StorageVolumesResponse(IEnumerable<StorageVolume> data)
        {
            this.Data = data.ToList();
        }

        public IReadOnlyList<StorageVolume> Data { get; }
    }

    public class StorageVolume
    {
        public StorageVolume(string storageId, int maxAge)
        {
            this.StorageId = storageId;
            this.MaxAge = maxAge;
        }

        public string StorageId { get; }

        public int MaxAge { get; internal set; }
    }

    public interface IStorageVolumeClient
    {
        Task<NvrDiskResponse> CreateStorageVolumeAsync(VapixDevice device, string storageId, int maxAge, CancellationToken ct);

        Task<NvrDiskResponse> DeleteStorageVolumeAsync(VapixDevice device, string storageId, CancellationToken ct);

        Task<NvrDiskResponse> UpdateStorageVolumeAsync(VapixDevice device, string storageId, int maxAge, CancellationToken ct);

        Task<StorageVolumesResponse> ListStorageVolumesAsync(VapixDevice device, CancellationToken ct);
    }

    internal class StorageVolumeClient : IStorageVolumeClient
    {
        public Task<NvrDiskResponse> CreateStorageVolumeAsync(VapixDevice device, string storageId, int maxAge, CancellationToken ct)
        {
            var volumes = DeviceHost.Authorized(device).Items<StorageVolume>("StorageVolumes");
            lock (volumes)
            {
                if (volumes.Any(v => v.StorageId == storageId))
                {
                    return Task.FromResult(new NvrDiskResponse(NvrDiskResult.UnableToAddSameStorageTwice));
                }

                volumes.Add(new StorageVolume(storageId, maxAge));
                return Task.FromResult(new NvrDiskResponse(NvrDiskResult.Ok));
            }
        }

        public Task<NvrDiskResponse> DeleteStorageVolumeAsync(VapixDevice device, string storageId, CancellationToken ct)
        {
            var volumes = DeviceHost.Authorized(device).Items<StorageVolume>("StorageVolumes");
            lock (volumes)
            {
                return Task.FromResult(new NvrDiskResponse(volumes.RemoveAll(v => v.StorageId == storageId) > 0 ? NvrDiskResult.Ok : NvrDiskResult.Error));
            }
        }

        public Task<NvrDiskResponse> UpdateStorageVolumeAsync(VapixDevice device, string storageId, int maxAge, CancellationToken ct)
        {
            var volumes = DeviceHost.Authorized(device).Items<StorageVolume>("StorageVolumes");
            lock (volumes)
            {
                var volume = volumes.FirstOrDefault(v => v.StorageId == storageId);
                if (volume == null)
                {
                    return Task.FromResult(new NvrDiskResponse(NvrDiskResult.Error));
                }

                volume.MaxAge = maxAge;
                return Task.FromResult(new NvrDiskResponse(NvrDiskResult.Ok));
            }
        }

        public Task<StorageVolumesResponse> ListStorageVolumesAsync(VapixDevice device, CancellationToken ct)
        {
            var volumes = DeviceHost.Authorized(device).Items<StorageVolume>("StorageVolumes");
            lock (volumes)
            {
                return Task.FromResult(new StorageVolumesResponse(volumes.ToList()));
            }
        }
    }
}
