/*
 * Wraps a device's storage API: listing disks, formatting, mounting and unmounting, automatic
 * cleanup, encryption, capabilities, the required file system and health reads. Per-disk
 * operations name the disk by a string id, while cleanup targets a disk group.
 */
namespace CameraCompanion.Wrappers.Vapix.Disks
{
    using Telvonex.Vapix.Disks;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.ProductInfo;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IDiskClientWrapper
    {
        /// <summary>
        /// The two listing calls differ in shape: configurable disks come back as a mutable IList
        /// and all disks as an IEnumerable, and both need the ProductType.
        /// </summary>
        Task<IList<Disk>> GetConfigurableDisksAsync(Device device, ProductType productType, CancellationToken ct);
        Task<IEnumerable<Disk>> ListDisksAsync(Device device, ProductType productType, CancellationToken ct);
        Task FormatDiskAsync(Device device, string diskId, DiskFileSystem fileSystem, CancellationToken ct);
        Task MountDiskAsync(Device device, string diskId, CancellationToken ct);
        Task UnmountDiskAsync(Device device, string diskId, CancellationToken ct);
        Task SetAutomaticDiskCleanupAsync(Device device, string diskGroup, int cleanupMaxAge, CancellationToken ct);
        Task EnableEncryptionAsync(Device device, string diskId, string passphrase, CancellationToken ct);
        Task DisableEncryptionAsync(Device device, string diskId, CancellationToken ct);
        Task<DiskCapabilities> GetCapabilitiesAsync(Device device, string diskId, CancellationToken ct);
        Task SetRequiredFileSystemAsync(Device device, string diskId, RequiredFileSystem requiredFileSystem, CancellationToken ct);
        Task<IImmutableList<DiskHealth>> GetDiskHealthAsync(Device device, CancellationToken ct);
    }
}
