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
    }

    public enum NvrDiskResult
    {
        Ok,
        Error,
        UnableToAddSameStorageTwice
    }

    public class StorageVolumesResponse
    {
    }

    public class StorageVolume
    {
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
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<NvrDiskResponse>("NvrDiskResponse"));
        }

        public Task<NvrDiskResponse> DeleteStorageVolumeAsync(VapixDevice device, string storageId, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<NvrDiskResponse>("NvrDiskResponse"));
        }

        public Task<NvrDiskResponse> UpdateStorageVolumeAsync(VapixDevice device, string storageId, int maxAge, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<NvrDiskResponse>("NvrDiskResponse"));
        }

        public Task<StorageVolumesResponse> ListStorageVolumesAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<StorageVolumesResponse>("StorageVolumesResponse"));
        }
    }
}
