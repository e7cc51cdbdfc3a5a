/*
 * Gives the app's Device model access to disk operations on VAPIX devices. Each public operation
 * checks its arguments, converts the device to its VAPIX form and passes the call to the disk
 * client; cleanup settings go through the parameter client instead. Listing first checks that the
 * device supports disks at all, and when a lost-contact failure happens on a device that is still
 * reachable, it throws a disk-specific exception instead. Configurable disks are the listed
 * network shares plus the SD cards whose capabilities include ext4, and the capability lookups run
 * concurrently.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Vapix;
using Telvonex.Vapix.Disks;
using Telvonex.Vapix.Param;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Api;
using CameraCompanion.Devices.Attributes;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.Disks;
using CameraCompanion.Wrappers.Vapix.Param;

namespace CameraCompanion.Wrappers.Vapix.Disks.Private
{
    /// <summary>
    /// Holds only readonly references to the injected services, so calls share no mutable state.
    /// </summary>
    internal class DiskClientWrapper : IDiskClientWrapper
    {
        private readonly IDiskClient diskClient;
        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;
        private readonly IConnectivityService connectivityService;
        private readonly IDeviceAttributesStore staticDeviceInfoCache;
        private readonly IApiService apiService;

        public DiskClientWrapper(IDiskClient diskClient, IParamClientWrapper paramClientWrapper, IToVapixDeviceConverter toVapixDeviceConverter,
            IConnectivityService connectivityService, IDeviceAttributesStore staticDeviceInfoCache, IApiService apiService)
        {
            this.diskClient = diskClient;
            this.paramClientWrapper = paramClientWrapper;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
            this.connectivityService = connectivityService;
            this.staticDeviceInfoCache = staticDeviceInfoCache;
            this.apiService = apiService;
        }

        /// <summary>
        /// The result can be empty: the device may have no disk support, or every disk may be
        /// filtered out.
        /// </summary>
        public async Task<IList<Disk>> GetConfigurableDisksAsync(Device device, ProductType productType, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            var disks = await ListDisksAsync(device, productType, ct);
            return await RetrieveValidDisksAsync(device, disks, ct);
        }

        public async Task<IEnumerable<Disk>> ListDisksAsync(Device device, ProductType productType, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            // PritaRo products are gated on the "disk-management" API being available, and all
            // other products on the stored storage attributes; a negative answer returns an empty
            // sequence without calling the disk client.
            if (productType == ProductType.PritaRo)
            {
                var ok = await apiService.IsApiAvailableAsync(device, "disk-management", ct).ConfigureAwait(false);

                if (!ok)
                {
                    // There is no disk management.
                    return Enumerable.Empty<Disk>();
                }
            }
            else
            {
                DeviceAttributes attr = await this.staticDeviceInfoCache.GetAttributesAsync(device, productType).ConfigureAwait(false);

                // A device with either local or network storage support goes on to the listing;
                // only a device with neither stops here.
                if (!attr.HasLocalStorageSupport && !attr.HasNetworkStorageSupport)
                {
                    return Enumerable.Empty<Disk>();
                }
            }

            // Only the conversion and the listing call are inside the try, so failures from the
            // support checks above propagate unchanged.
            try
            {
                var vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

                // Errors captured in handler on higher level.
                return await this.diskClient.ListDisksAsync(vapixDevice, ct);
            }
            catch (NoContactException)
            {
                Log.Warn($"No contact when retrieving disks for {device}. Checking connectivity.");
                // If the device is reachable, the failure is attributed to its disks and reported
                // as a DeviceDiskException; otherwise the bare throw rethrows the original
                // NoContactException with its stack trace.
                if (await this.connectivityService.CheckConnectivityAsync(productType, device, ct) == ConnectivityResult.Ok)
                {
                    throw new DeviceDiskException($"Disks could not be retrieved for {device}. Connection to device is OK.");
                }

                throw;
            }
        }

        public async Task MountDiskAsync(Device device, string diskId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            // A blank disk id is rejected before the device is converted or contacted, as in every
            // disk operation below.
            Parameter.RequiresNotNullOrWhiteSpace(diskId);

            Log.Info($"Mount disk {diskId} on device: {device}");

            var vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            // Errors captured in handler on higher level.
            await this.diskClient.MountDiskAsync(vapixDevice, diskId, ct);
        }

        public async Task UnmountDiskAsync(Device device, string diskId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(diskId);

            Log.Info($"Unmounting disk {diskId} on device: {device}");

            var vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            // Errors captured in handler on higher level.
            await this.diskClient.UnmountDiskAsync(vapixDevice, diskId, ct);
        }

        public async Task FormatDiskAsync(Device device, string diskId, DiskFileSystem fileSystem, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(diskId);
            // NotSupported is refused up front, so only a concrete file system reaches the device.
            Parameter.Requires(fileSystem != DiskFileSystem.NotSupported, "The file system format has to be defined");

            // Log info about the action
            Log.Info($"Format disk {diskId} on device {device} to {fileSystem}");

            var vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            // Errors captured in handler on higher level
            await this.diskClient.FormatDiskAsync(vapixDevice, diskId, fileSystem, ct);
        }

        public async Task<DiskCapabilities> GetCapabilitiesAsync(Device device, string diskId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(diskId);

            var vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            return await this.diskClient.GetCapabilitiesAsync(vapixDevice, diskId, ct);
        }

        public async Task SetRequiredFileSystemAsync(Device device, string diskId, RequiredFileSystem requiredFileSystem, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(diskId);

            var vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            // Errors captured in handler on higher level
            await this.diskClient.SetRequiredFileSystemAsync(vapixDevice, diskId, requiredFileSystem, ct);
        }

        public async Task EnableEncryptionAsync(Device device, string diskId, string passphrase, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(diskId);
            // The passphrase only has to be non-empty, so whitespace-only text passes, unlike the
            // disk id check.
            Parameter.Requires(!string.IsNullOrEmpty(passphrase), "Must not be null or empty");

            var vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            // Errors captured in handler on higher level
            await this.diskClient.EnableEncryptionAsync(vapixDevice, diskId, passphrase, ct);
        }

        public async Task DisableEncryptionAsync(Device device, string diskId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(diskId);

            var vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            // Errors captured in handler on higher level
            await this.diskClient.DisableEncryptionAsync(vapixDevice, diskId, ct);
        }

        public Task SetAutomaticDiskCleanupAsync(Device device, string diskGroup, int cleanupMaxAge, CancellationToken ct)
        {
            // The bounds are inclusive: 1 and 7000 pass, while 0, negative values and 7001 are
            // rejected; the device and diskGroup are not checked here.
            Parameter.Requires(cleanupMaxAge > 0 && cleanupMaxAge <= 7000, "cleanupMaxAge must be in interval 1 - {0} but was {1}", 7000, cleanupMaxAge);

            // With diskGroup "G1" and 30, this sets Storage.G1.CleanupPolicyActive to fifo and
            // Storage.G1.CleanupMaxAge to 30. Invariant culture keeps the number free of
            // locale-specific formatting.
            var content = new NameValueCollection
                          {
                              { ComposeParameters("Storage", diskGroup, "CleanupPolicyActive"), "fifo" },
                              { ComposeParameters("Storage", diskGroup, "CleanupMaxAge"), cleanupMaxAge.ToString(CultureInfo.InvariantCulture) }
                          };

            return this.paramClientWrapper.SetParametersAsync(device, content, ct);
        }

        public async Task<IImmutableList<DiskHealth>> GetDiskHealthAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            var diskHealth = await this.diskClient.GetDiskHealthAsync(this.toVapixDeviceConverter.ToVapixDevice(device), ct);
            // The results are copied into an immutable array before being returned.
            return diskHealth.ToImmutableArray();
        }

        /// <summary>
        /// Returns the disk when any file system entry is Ext4 and null otherwise, including when
        /// the list is empty; RetrieveValidDisksAsync drops the nulls.
        /// </summary>
        private static Disk HandleFilterDisksWithoutExt4Support(IEnumerable<FileSystemCapabilities> fileSystems, Disk disk)
        {
            if (!fileSystems.Any(s => s.FileSystem == DiskFileSystem.Ext4))
            {
                // ext4 is not supported.
                return null;
            }

            return disk;
        }

        /// <summary>
        /// Joins the three parts with dots, for example Storage, G1 and CleanupMaxAge become
        /// Storage.G1.CleanupMaxAge. A null group appends nothing and leaves two adjacent dots.
        /// </summary>
        private static string ComposeParameters(string parentGroup, string group, string parameter)
        {
            var sb = new StringBuilder();
            sb.Append(parentGroup);
            sb.Append(".");
            sb.Append(group);
            sb.Append(".");
            sb.Append(parameter);
            return sb.ToString();
        }

        /// <summary>
        /// Get SD card disks that support Ext4.
        /// Also get network shares.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="disks">SD card disks and/or network share disks.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>The disk list of valid SD cards and network shares</returns>
        private async Task<IList<Disk>> RetrieveValidDisksAsync(Device device, IEnumerable<Disk> disks, CancellationToken ct)
        {
            // Holds one task per kept disk, in input order; skipped disks add no entry.
            var tasks = new List<Task<Disk>>();

            foreach (var disk in disks)
            {
                if (disk.IsSDCard)
                {
                    // Each capability request starts here without being awaited, so the SD card
                    // lookups run concurrently and are awaited together below.
                    var capabilitiesTask = GetDiskCapabilitiesAsync(device, disk.Id, ct);
                    // A VapixException on this chain is replaced by a null result, so a card whose
                    // capabilities cannot be read is dropped instead of failing the whole list.
                    tasks.Add(capabilitiesTask.Then(result => HandleFilterDisksWithoutExt4Support(result.FileSystemCapabilities, disk))
                        .Catch().Exception<VapixException>(e => TaskBuilder.FromResult((Disk)null)));
                }
                else if (disk.IsNetworkShare)
                {
                    tasks.Add(TaskBuilder.FromResult(disk));
                }
                else
                {
                    // Disks that are neither SD cards nor network shares are logged and left out
                    // of the result.
                    Log.Warn($"The disk with id {disk.Id} is neither a SD card nor a network share on {device}");
                }
            }

            // No disks exist
            if (!tasks.Any())
            {
                // Returns a fresh empty list when no disk qualified for a task.
                return new List<Disk>();
            }

            var valids = await Task.WhenAll(tasks);
            // Given an ext4 SD card, a non-ext4 SD card and a network share, the results are card,
            // null and share, which gives card and share in their original order.
            return valids.Where(d => d != null).ToList();
        }

        /// <summary>
        /// Does the same as GetCapabilitiesAsync but skips the argument checks and logs the
        /// request; RetrieveValidDisksAsync uses it.
        /// </summary>
        private async Task<DiskCapabilities> GetDiskCapabilitiesAsync(Device device, string diskId, CancellationToken ct)
        {
            Log.Info($"Get capabilities for disk {diskId} on device: {device}");

            var vapixDevice = this.toVapixDeviceConverter.ToVapixDevice(device);

            return await this.diskClient.GetCapabilitiesAsync(vapixDevice, diskId, ct);
        }
    }
}
