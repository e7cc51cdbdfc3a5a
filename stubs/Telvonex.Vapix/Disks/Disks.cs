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
        public Disk(string id, string name, DiskStatus status, DiskFileSystem fileSystem, long totalSize, long freeSize, string group = null)
        {
            this.Id = id;
            this.Name = name;
            this.Status = status;
            this.FileSystem = fileSystem;
            this.TotalSize = totalSize;
            this.FreeSize = freeSize;
            this.Group = group ?? id;
        }

        public const string SDCardIdSuffix = "SD_DISK";

        public string Id { get; }

        public string Name { get; }

        public string Group { get; }

        public DiskStatus Status { get; internal set; }

        public DiskFileSystem FileSystem { get; internal set; }

        public RequiredFileSystem? RequiredFileSystem { get; internal set; }

        public long TotalSize { get; }

        public long FreeSize { get; }

        public int CleanupMaxAge { get; internal set; }

        public bool IsDiskEncrypted { get; internal set; }

        public bool IsDiskLocked { get; internal set; }

        public bool IsDiskReadOnly => this.Status == DiskStatus.ReadOnly;

        public bool IsDiskFull => this.TotalSize > 0 && this.FreeSize <= 0;

        public bool IsSDCard => this.Id.EndsWith(SDCardIdSuffix, StringComparison.Ordinal);

        public bool IsNetworkShare => this.Id.StartsWith("NetworkShare", StringComparison.Ordinal);
    }

    public class DiskCapabilities
    {
        public DiskCapabilities(bool isEncryptionSupported, IEnumerable<FileSystemCapabilities> fileSystemCapabilities)
        {
            this.IsEncryptionSupported = isEncryptionSupported;
            this.FileSystemCapabilities = (fileSystemCapabilities ?? Enumerable.Empty<FileSystemCapabilities>()).ToList();
        }

        public bool IsEncryptionSupported { get; }

        public IReadOnlyList<FileSystemCapabilities> FileSystemCapabilities { get; }
    }

    public class DiskHealth
    {
        public DiskHealth(string diskId, int temperature, int wear, string overallHealth)
        {
            this.DiskId = diskId;
            this.Temperature = temperature;
            this.Wear = wear;
            this.OverallHealth = overallHealth;
        }

        public string DiskId { get; }

        public int Temperature { get; }

        public int Wear { get; }

        public string OverallHealth { get; }
    }

    public class FileSystemCapabilities
    {
        public FileSystemCapabilities(DiskFileSystem fileSystem, bool requiredFileSystemSupported)
        {
            this.FileSystem = fileSystem;
            this.RequiredFileSystemSupported = requiredFileSystemSupported;
        }

        public DiskFileSystem FileSystem { get; }

        public bool RequiredFileSystemSupported { get; }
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
        Ok,
        OK = Ok,
        Active,
        Available,
        CardNotAvailable,
        CorruptFilesystem,
        DbFailed,
        Empty,
        Failed,
        Inactive,
        Locked,
        Mounted,
        Unmounted,
        NoSDCard,
        NotAvailable,
        ReadOnly,
        freeze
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
