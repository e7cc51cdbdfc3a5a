using Telvonex.Vapix.Disks;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.NetworkStorage;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage
{
    /// <summary>
    /// Gets SD cards and network shares ready for recording; each prepare call returns the disk it
    /// ends up with.
    /// </summary>
    public interface IPrepareStorageService
    {
        /// <summary>
        /// Prepares the device for storage on an SD card.
        /// If isExternalDevice, this method will check whether the device has an external FAT32 disk in DISRUPTION (that is, not mounted) that can be
        /// recovered. If so, the disk will be recovered.
        /// If a SD card with the required diskId already exists and is mounted, but its file system has a different maxagepolicy, then
        /// the file system will be unmounted, reformated, mounted and finally return.
        /// If the file system has a different mounting policy, i.e. mounted=false or automounted=false then
        /// the file system will also be unmounted, reformated, mounted and returned.
        /// </summary>
        Task<Disk> PrepareSDCardAsync(Device device, ProductType productType, string diskId, CancellationToken ct, int maxCleanUpAge);

        /// <summary>
        /// Prepares device for storage for the network share attached.
        /// If the passed disk is external and in DISRUPTION, then recover() is called on the storage.
        /// If the fileSystem has different mountingPolicy, i.e. mounted=true, automounted=false
        /// or mounted=false, automounted=true then the file system will be unmounted, remounted and returned.
        /// </summary>
        Task<Disk> PrepareNetworkShareAsync(Device device, Disk disk, CancellationToken ct, int maxCleanUpAge);

        /// <summary>
        /// Used for preparing and creation of a network share.
        /// Prepares the device with storage on a network share. This is done by creating the relevant external Nvr device and share.
        /// </summary>
        Task<Disk> PrepareNewNetworkShareAsync(Device device, ProductType productType, NetworkShareInfo networkShareInfo, CancellationToken ct, int maxCleanUpAge);

        /// <summary>
        /// Gets existing network share and disk on the mentioned device and unmounts them and unbind existing share.
        /// </summary>
        /// <param name="device">Device on which storage has to be unmounted and unbinded.</param>
        /// <param name="productType">Type of product of the device.</param>
        Task UnmountAndUnbindExistingNetworkShareAsync(Device device, ProductType productType, CancellationToken ct);
    }
}
