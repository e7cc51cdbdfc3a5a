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

        private const string SDCardIdPrefix = "SD_DISK";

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

        public bool IsSDCard => this.Id.StartsWith(SDCardIdPrefix, StringComparison.Ordinal);

        /// <summary>What follows "SD_DISK" in a memory card's id ("2" for SD_DISK2); empty for the first card and for other disks.</summary>
        public string SDCardIdSuffix => this.IsSDCard ? this.Id.Substring(SDCardIdPrefix.Length).TrimStart('_') : string.Empty;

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
        public DiskHealth(string diskId, int? temperature, int wear, int overallHealth)
        {
            this.DiskId = diskId;
            this.Temperature = temperature;
            this.Wear = wear;
            this.OverallHealth = overallHealth;
        }

        public string DiskId { get; }

        /// <summary>In kelvin; null when the disk reports none.</summary>
        public int? Temperature { get; }

        public int Wear { get; }

        public int OverallHealth { get; }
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
            var disks = DeviceHost.Authorized(device).Items<Disk>("Disks");
            lock (disks)
            {
                return Task.FromResult<IEnumerable<Disk>>(disks.ToList());
            }
        }

        public Task MountDiskAsync(VapixDevice device, string diskId, CancellationToken ct)
        {
            this.Change(device, diskId, d => d.Status = DiskStatus.Mounted);
            return Task.CompletedTask;
        }

        public Task UnmountDiskAsync(VapixDevice device, string diskId, CancellationToken ct)
        {
            this.Change(device, diskId, d => d.Status = DiskStatus.Unmounted);
            return Task.CompletedTask;
        }

        public Task FormatDiskAsync(VapixDevice device, string diskId, DiskFileSystem fileSystem, CancellationToken ct)
        {
            this.Change(device, diskId, d =>
            {
                d.FileSystem = fileSystem;
                d.Status = DiskStatus.Mounted;
            });
            return Task.CompletedTask;
        }

        /// <summary>What a disk supports, kept under Load("DiskCapabilities:" + disk id); none is known otherwise.</summary>
        public Task<DiskCapabilities> GetCapabilitiesAsync(VapixDevice device, string diskId, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            this.Change(device, diskId, d => { });
            return Task.FromResult(state.Load("DiskCapabilities:" + diskId, new DiskCapabilities(false, null)));
        }

        public Task SetRequiredFileSystemAsync(VapixDevice device, string diskId, RequiredFileSystem requiredFileSystem, CancellationToken ct)
        {
            this.Change(device, diskId, d => d.RequiredFileSystem = requiredFileSystem);
            return Task.CompletedTask;
        }

        public Task EnableEncryptionAsync(VapixDevice device, string diskId, string passphrase, CancellationToken ct)
        {
            if (string.IsNullOrEmpty(passphrase))
            {
                throw new VapixException("A passphrase is required to encrypt a disk.");
            }

            this.Change(device, diskId, d => d.IsDiskEncrypted = true);
            return Task.CompletedTask;
        }

        public Task DisableEncryptionAsync(VapixDevice device, string diskId, CancellationToken ct)
        {
            this.Change(device, diskId, d => d.IsDiskEncrypted = false);
            return Task.CompletedTask;
        }

        public Task<IEnumerable<DiskHealth>> GetDiskHealthAsync(VapixDevice device, CancellationToken ct)
        {
            var health = DeviceHost.Authorized(device).Items<DiskHealth>("DiskHealth");
            lock (health)
            {
                return Task.FromResult<IEnumerable<DiskHealth>>(health.ToList());
            }
        }

        private void Change(VapixDevice device, string diskId, Action<Disk> change)
        {
            var disks = DeviceHost.Authorized(device).Items<Disk>("Disks");
            lock (disks)
            {
                var disk = disks.FirstOrDefault(d => d.Id == diskId) ?? throw new VapixException($"No disk {diskId} on {device}.");
                change(disk);
            }
        }
    }
}
