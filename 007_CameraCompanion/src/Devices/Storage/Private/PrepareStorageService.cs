/*
 * Prepares camera storage so it is mounted and has automatic cleanup enabled with the caller's
 * maximum age. An SD card is found by id among the configurable disks, and its file system and
 * status choose the path. A mounted ext4 card only gets cleanup. An unmounted ext4 card is mounted
 * first. A vfat or unknown card is unmounted if needed, formatted to ext4 and then mounted. A new
 * network share first clears the device: it unmounts the mounted network-share disks, unbinds the
 * bound shares and removes the share with the same nice name. It then adds, binds and mounts the
 * share, trying an IPv6 variant first. Disk and share calls go through the two injected wrappers,
 * and no per-device state is kept between calls.
 */
using CameraCompanion.Wrappers.Vapix.Shares;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Disks;
using Telvonex.Vapix.Shares;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.NetworkStorage;
using CameraCompanion.Wrappers.Vapix.Disks;
using NodaTime;
using NodaTime.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using CameraCompanion.Devices.Storage.Disks;
using System.Threading;
using static System.Linq.Enumerable;


namespace CameraCompanion.Devices.Storage.Private
{
    /// <summary>
    /// Holds no state besides its three injected collaborators; every public method takes the
    /// target device as an argument.
    /// </summary>
    internal class PrepareStorageService : IPrepareStorageService
    {
        /// <summary>
        /// Handles disk listing, formatting, mounting, unmounting and cleanup settings.
        /// </summary>
        private readonly IDiskClientWrapper diskClientWrapper;
        /// <summary>
        /// Handles listing, adding, binding, unbinding and removing shares.
        /// </summary>
        private readonly IShareClientWrapper shareClientWrapper;
        /// <summary>
        /// Used only when adding a new share, to build an alternative share description that is
        /// tried before the given one.
        /// </summary>
        private readonly IIpv6DeviceStorageService ipv6DeviceStorageService;

        public PrepareStorageService(
            IDiskClientWrapper diskClientWrapper,
            IShareClientWrapper shareClientWrapper,
            IIpv6DeviceStorageService ipv6DeviceStorageService)
        {
            this.diskClientWrapper = diskClientWrapper;
            this.shareClientWrapper = shareClientWrapper;
            this.ipv6DeviceStorageService = ipv6DeviceStorageService;
        }

        /// <summary>
        /// Returns the prepared disk, or null when preparation fails on a card that the initial
        /// listing showed as a mount failure. Any other PrepareStorageException or VapixException
        /// is rethrown. A DeviceDiskException from anywhere in the outer block, including the
        /// preparation itself, is wrapped in a PrepareStorageException.
        /// </summary>
        public async Task<Disk> PrepareSDCardAsync(Device device, ProductType productType, string diskId, CancellationToken ct, int maxCleanUpAge)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(diskId);

            try
            {
                var disks = await diskClientWrapper.GetConfigurableDisksAsync(device, productType, ct);
                // Exact Id match; if several disks share the id, the first one wins.
                var disk = disks.FirstOrDefault(d => d.Id == diskId);
                if (disk == null)
                {
                    throw new PrepareStorageException($"No SD Card in the device matches the expected SD card with id {diskId}.");
                }

                Log.Info($"Preparing SD card with id {disk.Id}, file system {disk.FileSystem} and status {disk.Status} for {device}");
                try
                {
                    return await PrepareSDCardFileSystemAsync(device, productType, disk, ct, maxCleanUpAge);
                }
                catch (PrepareStorageException e)
                {
                    // IsMountFailure checks the disk as it was listed before preparation, not its
                    // state after the failed attempt. Only an SD card with Unknown file system and
                    // CorruptFilesystem status has its error swallowed.
                    if (IsMountFailure(disk))
                    {
                        Log.Warn("Failed to mount SD Card: {0}, for Device: {1}", disk.Id, device);
                    }
                    else
                    {
                        Log.Warn($"Failed to install SD Card storage for Device: {device}. Error: {e.Message}");
                        throw;
                    }
                }
                catch (VapixException e)
                {
                    if (IsMountFailure(disk))
                    {
                        Log.Warn("Failed to mount SD Card: {0}, for Device: {1}", disk.Id, device);
                    }
                    else
                    {
                        Log.Warn($"Failed to install SD Card storage for Device: {device}. Error: {e.Message}");
                        throw;
                    }
                }
                // Reached only after a swallowed mount failure, so callers must expect null here.
                Log.Warn("Failed to prepare SD Card: {0}, for Device: {1}", disk.Id, device);
                return null;
            }
            catch (DeviceDiskException e)
            {
                // The wrapper passes null as the message and keeps the disk exception as the inner
                // cause.
                throw new PrepareStorageException(null, e);
            }
        }

        /// <summary>
        /// Neither mounts nor checks the status of an existing share disk. It only sets cleanup on
        /// the disk's group and returns the same instance it was given.
        /// </summary>
        public async Task<Disk> PrepareNetworkShareAsync(Device device, Disk disk, CancellationToken ct, int maxCleanUpAge)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(disk);

            Log.Info("Preparing network share with status {0} on {1}.", disk.Status, device);

            await EnableAutomaticDiskCleanupAsync(device, disk, ct, maxCleanUpAge);

            return disk;
        }



        /// <summary>
        /// The order matters: existing mounts, bindings and the same-named share are cleared before
        /// the new share is added. Otherwise the old share could stay mounted or bound alongside
        /// the new one.
        /// </summary>
        public Task<Disk> PrepareNewNetworkShareAsync(Device device, ProductType productType, NetworkShareInfo networkShareInfo, CancellationToken ct, int maxCleanUpAge)
        {
            return Log.Context<Disk>(
                async () =>
                {
                    Log.Info("Preparing new network share for {0}", device);
                    Parameter.RequiresNotNull(device);
                    Parameter.RequiresNotNull(networkShareInfo);

                    await UnbindAndRemoveExistingNetworkShareAsync(
                        device,
                        productType,
                        networkShareInfo.NiceName,
                        ct);

                    return await AddAndMountNewNetworkShareAsync(device, productType, networkShareInfo, ct, maxCleanUpAge);
                });
        }

        /// <summary>
        /// Unmounting runs before unbinding so that no disk is still mounted when its share is
        /// unbound. Unmount errors are only logged, while unbind errors propagate.
        /// </summary>
        public async Task UnmountAndUnbindExistingNetworkShareAsync(Device device, ProductType productType, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            await UnmountNetworkSharesAsync(device, productType, ct);
            await UnbindNetworkSharesAsync(device, ct);
        }

        /// <summary>
        /// Unmounting and unbinding affect every share on the device, not just the named one.
        /// Removal targets only the share whose NiceName matches. If no share matches, the method
        /// returns quietly. A removal failure is logged and rethrown.
        /// </summary>
        private async Task UnbindAndRemoveExistingNetworkShareAsync(
            Device device,
            ProductType productType,
            string niceName,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(niceName);

            await UnmountAndUnbindExistingNetworkShareAsync(device, productType, ct);

            var share = await GetNetworkShareByNiceNameAsync(device, niceName, ct);

            if (share == null)
            {
                return;
            }

            Log.Info("Preparing to remove the share with id {0} on {1}", share.ShareId, device);

            try
            {
                await shareClientWrapper.RemoveNetworkShareAsync(device, share.ShareId, ct);
            }
            catch (VapixException e)
            {
                Log.Warn("Failed to remove the share with id {0} on {1}. {2}", share.ShareId, device, e);
                throw;
            }
        }

        /// <summary>
        /// Makes at most two mount attempts, and an empty disk id means an attempt failed. For
        /// example, if an IPv6 description is returned and its mount fails, that share is unbound
        /// and removed. The given description is then tried. If that mount also fails, its share
        /// stays added and bound, and a PrepareStorageException is thrown.
        /// </summary>
        private async Task<Disk> AddAndMountNewNetworkShareAsync(
            Device device,
            ProductType productType,
            NetworkShareInfo networkShareInfo,
            CancellationToken ct, int maxCleanUpAge)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(networkShareInfo);

            // A null result means no IPv6 alternative exists, so only the given description is
            // tried.
            var newNetworkShareInfo = await ipv6DeviceStorageService.PrepareDeviceAndCreateIpv6NetworkShareInfoAsync(device, networkShareInfo, ct);
            string diskId = null;

            if (newNetworkShareInfo != null)
            {
                diskId = await TryMountShareAsync(device, newNetworkShareInfo, removeShareIfFailed: true, ct: ct);
            }

            if (string.IsNullOrEmpty(diskId))
            {
                diskId = await TryMountShareAsync(device, networkShareInfo, removeShareIfFailed: false, ct: ct);
            }

            if (!string.IsNullOrEmpty(diskId))
            {
                // The disk is fetched again so that the returned disk and the group used for
                // cleanup reflect what the camera reports after mounting.
                var disk = await GetDiskFromCameraAsync(device, productType, diskId, ct);

                await EnableAutomaticDiskCleanupAsync(device, disk, ct, maxCleanUpAge);

                return disk;
            }

            Log.Warn("Failed preparing new network share for {0}.", device);

            throw new PrepareStorageException($"Failed preparing new network share for {device}.");
        }

        /// <summary>
        /// Add and bind failures propagate, because only the mount step is allowed to fail softly.
        /// A failed mount returns string.Empty, not null. The caller tests with IsNullOrEmpty, so
        /// either value counts as failure.
        /// </summary>
        private async Task<string> TryMountShareAsync(
            Device device,
            NetworkShareInfo networkShareInfo,
            bool removeShareIfFailed,
            CancellationToken ct)
        {
            Log.Info("Trying to mount for {0} with share {1}.", device, networkShareInfo);

            var shareId = await AddNetworkShareAsync(device, networkShareInfo, ct);
            // The disk id returned by binding is what gets mounted and later looked up among the
            // configurable disks.
            var diskId = await BindNetworkShareAsync(device, shareId);

            if (await TryMountDiskAsync(device, diskId, ct))
            {
                Log.Info("Successfully mounted {0} on {1}.", networkShareInfo, device);
                return diskId;
            }
            if (removeShareIfFailed)
            {
                // Unbinding comes before removal, mirroring the order used when clearing existing
                // shares.
                await UnbindNetworkShareAsync(device, shareId, ct);

                Log.Info("Removing network share on {0}.", device);

                await shareClientWrapper.RemoveNetworkShareAsync(device, shareId, ct);
            }

            Log.Warn("Failed to mount for {0} with share {1}.", device, networkShareInfo);
            return string.Empty;
        }

        /// <summary>
        /// Vfat and Unknown both lead to reformatting, which erases the card. Ext4 is kept as is.
        /// Any other file system value throws instead of guessing.
        /// </summary>
        private Task<Disk> PrepareSDCardFileSystemAsync(Device device, ProductType productType, Disk disk, CancellationToken ct, int maxCleanUpAge)
        {
            switch (disk.FileSystem)
            {
                case DiskFileSystem.Ext4:
                    return PrepareExt4DiskAsync(device, productType, disk, maxCleanUpAge, ct);
                case DiskFileSystem.Vfat:
                case DiskFileSystem.Unknown:
                    return PrepareIllegalFilesystemDiskAsync(device, productType, disk, maxCleanUpAge, ct);
                default:
                    throw new PrepareStorageException($"Unexpected file system on SD Card with id {disk.Id}.");
            }
        }

        /// <summary>
        /// A mounted card only gets cleanup on the disk as listed, and an unmounted one is
        /// installed. Any other status, such as CorruptFilesystem, throws.
        /// </summary>
        private async Task<Disk> PrepareExt4DiskAsync(Device device, ProductType productType, Disk disk, int maxCleanUpAge, CancellationToken ct)
        {
            if (disk.Status == DiskStatus.Mounted)
            {
                await EnableAutomaticDiskCleanupAsync(device, disk, ct, maxCleanUpAge);
                return disk;
            }
            if (disk.Status == DiskStatus.Unmounted)
            {
                return await InstallDiskAsync(device, productType, disk, maxCleanUpAge, ct);
            }

            throw new PrepareStorageException($"Disk {disk} not connected for {device}.");
        }

        /// <summary>
        /// The card is unmounted before formatting when it is listed as mounted. Formatting also
        /// retries with an unmount if the camera refuses with 403.
        /// </summary>
        private async Task<Disk> PrepareIllegalFilesystemDiskAsync(Device device, ProductType productType, Disk disk, int maxCleanUpAge, CancellationToken ct)
        {
            if (disk.Status == DiskStatus.Mounted)
            {
                await UnmountDiskAsync(device, disk, ct);
            }

            await FormatDiskExt4Async(device, disk, ct);

            return await InstallDiskAsync(device, productType, disk, maxCleanUpAge, ct);
        }

        /// <summary>
        /// Returns the freshly fetched disk, not the argument, so its status and group match the
        /// camera's state after mounting.
        /// </summary>
        private async Task<Disk> InstallDiskAsync(Device device, ProductType productType, Disk disk, int maxCleanUpAge, CancellationToken ct)
        {
            await MountDiskAsync(device, disk.Id, ct);
            Disk newDisk = await GetDiskFromCameraAsync(device, productType, disk.Id, ct);

            await EnableAutomaticDiskCleanupAsync(device, newDisk, ct, maxCleanUpAge);

            return newDisk;
        }

        /// <summary>
        /// Makes exactly one retry, and only after an HTTP 403. If the unmount or the second format
        /// fails, the error propagates without the warning log. Any other VapixException is logged
        /// and rethrown.
        /// </summary>
        private async Task FormatDiskExt4Async(Device device, Disk disk, CancellationToken ct)
        {
            Log.Info("Preparing to format disk with id {0} to ext4 on {1}.", disk.Id, device);
            try
            {
                await diskClientWrapper.FormatDiskAsync(device, disk.Id, DiskFileSystem.Ext4, ct);
                Log.Info("Succeeded to format disk with id {0} to ext4 on {1}.", disk.Id, device);
            }
            catch (VapixException e)
            {
                if (IsVapixExceptionWithStatusCodeForbidden(e))
                {
                    //Camera requires the SD-card to be unmounted before formatting, try to unmount and format again.
                    Log.Info("Failed to format {0} on {1}. Disk possibly already mounted.", disk.Id, device);
                    Log.Info("Attempting to unmount disk with id {0} on {1}.", disk.Id, device);
                    await UnmountDiskAsync(device, disk, ct);
                    Log.Info("Succeeded to unmount disk with id {0} on {1}.", disk.Id, device);

                    Log.Info("Preparing to format disk with id {0} to ext4 on {1}.", disk.Id, device);
                    await diskClientWrapper.FormatDiskAsync(device, disk.Id, DiskFileSystem.Ext4, ct);
                    Log.Info("Succeeded to format disk with id {0} to ext4 on {1}.", disk.Id, device);
                }
                else
                {
                    Log.Warn("Failed to format disk with id {0} to ext4 on {1}. {2}.", disk.Id, device, e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns true only when the inner exception is a WebException carrying an HttpWebResponse
        /// with status 403. A WebException without a response, such as a connection failure, gives
        /// false.
        /// </summary>
        private static bool IsVapixExceptionWithStatusCodeForbidden(VapixException e)
        {
            if (e.InnerException is WebException webEx)
            {
                if (!(webEx.Response is HttpWebResponse response))
                {
                    return false;
                }

                return response.StatusCode == HttpStatusCode.Forbidden;
            }

            return false;
        }

        /// <summary>
        /// Credential and no-contact exceptions are rethrown unchanged. Any other VapixException
        /// becomes a PrepareStorageException that carries the original exception text in its
        /// message.
        /// </summary>
        private async Task MountDiskAsync(Device device, string diskId, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(diskId);
            Log.Info("Preparing to mount disk: {0} on {1}.", diskId, device);
            try
            {
                await diskClientWrapper.MountDiskAsync(device, diskId, ct);
            }
            catch (InvalidCredentialsException e)
            {
                Log.Warn("Failed to mount disk: {0} on {1}. {2}", diskId, device, e);
                throw;
            }
            catch (NoContactException e)
            {
                Log.Warn("Failed to mount disk: {0} on {1}. {2}", diskId, device, e);
                throw;
            }
            catch (VapixException e)
            {
                Log.Warn("Failed to mount disk: {0} on {1}. {2}", diskId, device, e);

                throw new PrepareStorageException($"Failed to mount disk: {diskId} on {device}. {e}");
            }
        }

        /// <summary>
        /// Only a VapixException is turned into false. Other exception types and cancellation
        /// propagate to TryMountShareAsync.
        /// </summary>
        private async Task<bool> TryMountDiskAsync(Device device, string diskId, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(diskId);
            Log.Info("Preparing to mount disk {0} on {1}.", diskId, device);
            try
            {
                await diskClientWrapper.MountDiskAsync(device, diskId, ct);
                return true;
            }
            catch (VapixException e)
            {
                Log.Warn("Failed to mount disk {0} on {1}. {2}", diskId, device, e);
            }
            return false;
        }

        /// <summary>
        /// The caller's token is not used here: binding always runs with CancellationToken.None.
        /// </summary>
        private async Task<string> BindNetworkShareAsync(Device device, string shareId)
        {
            Log.Info("Preparing to bind the share with id {0} on {1}.", shareId, device);
            try
            {
                return await shareClientWrapper.BindNetworkShareAsync(device, shareId, CancellationToken.None, false);
            }
            catch (VapixException e)
            {
                Log.Warn("Failed to bind the share with id {0} on {1}. {2}", shareId, device, e);
                throw;
            }
        }

        /// <summary>
        /// A listing failure is logged and rethrown. Shares are unbound one at a time, and the
        /// first unbind failure stops the loop, leaving the rest bound.
        /// </summary>
        private async Task UnbindNetworkSharesAsync(Device device, CancellationToken ct)
        {
            Log.Info("Preparing to unbind the shares on {0}.", device);

            IEnumerable<NetworkShare> shares;

            try
            {
                shares = await GetBoundNetworkSharesAsync(device, ct);
            }
            catch (VapixException e)
            {
                Log.Warn("Failed to unbind the shares on {0}. {1}", device, e);
                throw;
            }

            // shares is a deferred filter over the already retrieved list, so Count() and the
            // foreach both enumerate it in memory without another device call.
            Log.Info("Found {0} bound share(s) on {1}.", shares.Count(), device);

            foreach (var share in shares)
            {
                await UnbindNetworkShareAsync(device, share.ShareId, ct);
            }

            Log.Info("Succeeded to unbind the shares on {0}.", device);
        }

        /// <summary>
        /// Errors are swallowed so that UnmountAndUnbindExistingNetworkShareAsync still goes on to
        /// unbinding. A failure partway through leaves the remaining shares mounted.
        /// </summary>
        private async Task UnmountNetworkSharesAsync(Device device, ProductType productType, CancellationToken ct)
        {
            Log.Info("Preparing to unmount shares on {0}.", device);
            try
            {
                var shares = await GetMountedNetworkSharesAsync(device, productType, ct);

                Log.Info("Found {0} mounted share(s) on {1}.", shares.Count(), device);
                foreach (var disk in shares)
                {
                    await UnmountDiskAsync(device, disk, ct);
                }

                Log.Info("Succeeded to unmount shares on {0}.", device);
            }
            catch (VapixException e)
            {
                Log.Warn("Failed to unmount shares on {0}. {1}", device, e);
            }
            catch (DeviceDiskException e)
            {
                Log.Warn("Failed to unmount shares on {0}. {1}", device, e);
            }
        }

        /// <summary>
        /// Has no catch, so callers decide how to handle a failed unmount.
        /// </summary>
        private async Task UnmountDiskAsync(Device device, Disk disk, CancellationToken ct)
        {
            Log.Info("Preparing to unmount disk with id {0} on {1}.", disk.Id, device);
            await diskClientWrapper.UnmountDiskAsync(device, disk.Id, ct);
        }

        private async Task UnbindNetworkShareAsync(Device device, string shareId, CancellationToken ct)
        {
            Log.Info("Preparing to unbind share with id {0} on {1}.", shareId, device);
            try
            {
                await shareClientWrapper.UnbindNetworkShareAsync(device, shareId, ct);
            }
            catch (VapixException e)
            {
                Log.Warn("Failed to unbind share with id {0} on {1}. {2}", shareId, device, e);
                throw;
            }
        }

        /// <summary>
        /// A missing disk throws a PrepareStorageException instead of returning null, so callers
        /// can rely on a non-null disk.
        /// </summary>
        private async Task<Disk> GetDiskFromCameraAsync(Device device, ProductType productType, string diskId, CancellationToken ct)
        {
            Log.Info("Preparing to retrieve disk with id {0} from {1}.", diskId, device);

            IList<Disk> disks;
            try
            {
                disks = await diskClientWrapper.GetConfigurableDisksAsync(device, productType, ct);
            }
            catch (VapixException e)
            {
                Log.Warn("Failed to retrieve disk with id {0} from {1}. {2}", diskId, device, e);
                throw;
            }
            catch (DeviceDiskException e)
            {
                // DeviceDiskException is wrapped just as in PrepareSDCardAsync, while
                // VapixException is rethrown unchanged.
                throw new PrepareStorageException(null, e);
            }

            var disk = disks.FirstOrDefault(d => d.Id == diskId);
            if (disk != null)
            {
                return disk;
            }
            Log.Warn("Failed to retrieve disk with id {0} from {1}, disk was not found.", diskId, device);
            throw new PrepareStorageException($"Failed to retrieve disk with id {diskId} from {device}, disk was not found.");
        }

        private async Task<string> AddNetworkShareAsync(Device device, NetworkShareInfo networkShareInfo, CancellationToken ct)
        {
            Log.Info("Preparing to connect the share {0} on {1}.", networkShareInfo, device);

            try
            {
                return await shareClientWrapper.AddNetworkShareAsync(device, networkShareInfo, ct);
            }
            catch (VapixException e)
            {
                Log.Warn("Failed to connect the share {0} on {1}. {2}.", networkShareInfo, device, e);
                throw;
            }
        }

        private async Task<IEnumerable<NetworkShare>> GetBoundNetworkSharesAsync(Device device, CancellationToken ct)
        {
            var shares = await RetrieveNetworkSharesAsync(device, ct);
            // Keeps only shares whose IsBound flag is set; this is the set that gets unbound.
            return shares.Where(share => share.IsBound);
        }

        private async Task<IEnumerable<Disk>> GetMountedNetworkSharesAsync(Device device, ProductType productType, CancellationToken ct)
        {
            var disks = await diskClientWrapper.GetConfigurableDisksAsync(device, productType, ct);
            // A disk must be both a network share and mounted; SD cards and unmounted shares are
            // skipped.
            return disks.Where(disk => disk.IsNetworkShare && disk.Status == DiskStatus.Mounted);
        }

        /// <summary>
        /// Cleanup is set on the disk's Group, not its Id, and cleanupMaxAge is passed through
        /// unchanged.
        /// </summary>
        private async Task EnableAutomaticDiskCleanupAsync(Device device, Disk disk, CancellationToken ct, int cleanupMaxAge)
        {
            Log.Info("Preparing to enable automatic disk cleanup for disk {0} on {1}.", disk.Id, device);
            await diskClientWrapper.SetAutomaticDiskCleanupAsync(device, disk.Group, cleanupMaxAge, ct);
        }

        /// <summary>
        /// Exact NiceName match; if several shares share the name, only the first is returned and
        /// later removed.
        /// </summary>
        private async Task<NetworkShare> GetNetworkShareByNiceNameAsync(Device device, string niceName, CancellationToken ct)
        {
            var shares = await RetrieveNetworkSharesAsync(device, ct);
            return shares.FirstOrDefault(d => d.NiceName == niceName);
        }

        private async Task<IEnumerable<NetworkShare>> RetrieveNetworkSharesAsync(Device device, CancellationToken ct)
        {
            Log.Info("Preparing to retrieve shares for camera {0}.", device);

            try
            {
                return await shareClientWrapper.ListNetworkSharesAsync(device, ct);
            }
            catch (VapixException e)
            {
                Log.Warn("Failed to retrieve shares for camera {0}. {1}", device, e);
                throw;
            }
        }

        /// <summary>
        /// All three conditions must hold. For example, an SD card with Unknown file system but
        /// Unmounted status is not a mount failure, so its error is rethrown.
        /// </summary>
        private static bool IsMountFailure(Disk disk)
        {
            return disk != null && disk.IsSDCard &&
                disk.FileSystem == DiskFileSystem.Unknown &&
                disk.Status == DiskStatus.CorruptFilesystem;
        }

    }
}
