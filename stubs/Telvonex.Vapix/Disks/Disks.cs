// Stand-in for the maker's Vapix API (Telvonex.Vapix.Disks): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Disks
{
    public class Disk
    {
    }

    public class DiskCapabilities
    {
    }

    public class DiskHealth
    {
    }

    public class FileSystemCapabilities
    {
    }

    public enum DiskFileSystem
    {
        Unknown,
        NotSupported,
        Auto,
        Ext4,
        Vfat,
        Xfs
    }

    public enum RequiredFileSystem
    {
        Ext4
    }

    public enum DiskStatus
    {
        Unknown,
        Active,
        Available,
        CardNotAvailable,
        CorruptFilesystem,
        DbFailed,
        Empty,
        Failed,
        Inactive
    }

    public enum StorageStatus
    {
        Unknown,
        NetworkShare,
        NetworkShareError,
        SDCard,
        SDCardError,
        StreamStorage
    }

    public interface IDiskClient
    {
        Task<IEnumerable<Disk>> ListDisksAsync(VapixDevice device, CancellationToken ct);

        Task MountDiskAsync(VapixDevice device, string diskId, CancellationToken ct);

        Task UnmountDiskAsync(VapixDevice device, string diskId, CancellationToken ct);

        Task FormatDiskAsync(VapixDevice device, string diskId, DiskFileSystem fileSystem, CancellationToken ct);

        Task<DiskCapabilities> GetCapabilitiesAsync(VapixDevice device, string diskId, CancellationToken ct);

        Task SetRequiredFileSystemAsync(VapixDevice device, string diskId, RequiredFileSystem requiredFileSystem, CancellationToken ct);

        Task EnableEncryptionAsync(VapixDevice device, string diskId, string passphrase, CancellationToken ct);

        Task DisableEncryptionAsync(VapixDevice device, string diskId, CancellationToken ct);

        Task<IEnumerable<DiskHealth>> GetDiskHealthAsync(VapixDevice device, CancellationToken ct);
    }

    internal class DiskClient : IDiskClient
    {
        public Task<IEnumerable<Disk>> ListDisksAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult<IEnumerable<Disk>>(state.Load<List<Disk>>("Disk", new List<Disk>()).ToList());
        }

        public Task MountDiskAsync(VapixDevice device, string diskId, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"MountDiskAsync({diskId})");
            return Task.CompletedTask;
        }

        public Task UnmountDiskAsync(VapixDevice device, string diskId, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"UnmountDiskAsync({diskId})");
            return Task.CompletedTask;
        }

        public Task FormatDiskAsync(VapixDevice device, string diskId, DiskFileSystem fileSystem, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"FormatDiskAsync({diskId}, {fileSystem})");
            return Task.CompletedTask;
        }

        public Task<DiskCapabilities> GetCapabilitiesAsync(VapixDevice device, string diskId, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<DiskCapabilities>("DiskCapabilities"));
        }

        public Task SetRequiredFileSystemAsync(VapixDevice device, string diskId, RequiredFileSystem requiredFileSystem, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"SetRequiredFileSystemAsync({diskId}, {requiredFileSystem})");
            return Task.CompletedTask;
        }

        public Task EnableEncryptionAsync(VapixDevice device, string diskId, string passphrase, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"EnableEncryptionAsync({diskId}, {passphrase})");
            return Task.CompletedTask;
        }

        public Task DisableEncryptionAsync(VapixDevice device, string diskId, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"DisableEncryptionAsync({diskId})");
            return Task.CompletedTask;
        }

        public Task<IEnumerable<DiskHealth>> GetDiskHealthAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult<IEnumerable<DiskHealth>>(state.Load<List<DiskHealth>>("DiskHealth", new List<DiskHealth>()).ToList());
        }
    }
}
