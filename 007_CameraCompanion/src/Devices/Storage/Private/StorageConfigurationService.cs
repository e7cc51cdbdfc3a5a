/*
 * Builds the storage configurations a device can offer and applies a chosen one. Reading starts
 * from the cached disk info for the device's serial number, lists the device's network shares,
 * pairs each disk with its cleanup max age, and turns SD card disks and bound network-share disks
 * into StorageConfiguration objects, marking database errors reported by the selected-storage
 * service. Applying a configuration sends it to the SD card path, the new-share path or the
 * connected-share path, each of which calls the prepare service and then builds a fresh
 * configuration. Errors from preparation, disk access and network-share listing are logged and
 * rethrown as StorageConfigurationException.
 */
using Telvonex.Vapix.Disks;
using Telvonex.Vapix.Shares;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Wrappers.Vapix;
using CameraCompanion.Wrappers.Vapix.Disks;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Runtime;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices.Storage.NetworkStorage;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Disks;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.Disks;
using CameraCompanion.Devices.Storage.NetworkStorage;
using CameraCompanion.Wrappers.Vapix.Disks;
using Common;


namespace CameraCompanion.Devices.Storage.Private
{
    internal class StorageConfigurationService : IStorageConfigurationService
    {
        private readonly IDiskCache diskCache;
        private readonly IDiskClientWrapper diskClientWrapper;
        private readonly INetworkShareService networkShareService;
        private readonly IPrepareStorageService prepareStorageService;
        private readonly ISelectedStorageService selectedStorageService;
        private readonly IProductTypeService productTypeService;

        public StorageConfigurationService(
            IDiskCache diskCache,
            IDiskClientWrapper diskClientWrapper,
            INetworkShareService networkShareService,
            IPrepareStorageService prepareStorageService,
            ISelectedStorageService selectedStorageService,
            IProductTypeService productTypeService)
        {
            this.diskCache = diskCache;
            this.diskClientWrapper = diskClientWrapper;
            this.networkShareService = networkShareService;
            this.prepareStorageService = prepareStorageService;
            this.selectedStorageService = selectedStorageService;
            this.productTypeService = productTypeService;
        }

        /// <summary>
        /// Reads disks and shares first, then builds the list. A DeviceDiskException from these
        /// calls is wrapped in StorageConfigurationException, while a VapixException that reaches
        /// this method is logged and rethrown unchanged.
        /// </summary>
        public async Task<IImmutableList<StorageConfiguration>> RetrieveStorageConfigurationsAsync(Device device, CancellationToken ct)
        {
            try
            {
                DiskCapabilitiesInfo diskInfo = await diskCache.GetDiskInfoAsync(device.SerialNumber);
                IImmutableList<Disk> disks = diskInfo.Disks;


                // Share-listing failures are already converted into StorageConfigurationException
                // inside RetrieveNetworkSharesAsync, so they pass through the catch blocks below.
                IImmutableList<NetworkShare> networkShares = await RetrieveNetworkSharesAsync(device, ct);
                // The lookup holds the same Disk instances as disks, so the First calls in
                // BuildStorageConfigurationsAsync always find an entry for every disk they are
                // given.
                ImmutableArray<CleanUpMaxAgeDisk>.Builder cleanUpLookupBuilder = ImmutableArray.CreateBuilder<CleanUpMaxAgeDisk>();
                foreach (Disk disk in disks)
                {
                    int cleanUpMaxAge = disk.CleanupMaxAge;
                    cleanUpLookupBuilder.Add(new CleanUpMaxAgeDisk(disk, cleanUpMaxAge));
                }

                return await BuildStorageConfigurationsAsync(device.SerialNumber, disks, networkShares, cleanUpLookupBuilder.ToImmutable());
            }
            catch (DeviceDiskException ex)
            {
                Log.Warn(string.Format(CultureInfo.InvariantCulture, @"Failed retrieve storage configurations for {0}, Error={1}.", device, ex));

                throw new StorageConfigurationException(ex.Message, ex);
            }
            catch (VapixException ex)
            {
                Log.Warn(string.Format(CultureInfo.InvariantCulture, @"Failed retrieve storage configurations for {0}, Error={1}.", device, ex));
                // Bare throw keeps the original exception type and stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// The SD card check comes first, so a configuration that reports both kinds follows the SD
        /// card path. A network share takes the connected-share path when IsConfigured is true and
        /// the new-share path otherwise. A configuration that is neither kind throws
        /// InvalidOperationException.
        /// </summary>
        public async Task<StorageConfiguration> SetStorageConfigurationAsync(StorageConfiguration configuration, Device device, CancellationToken ct)
        {
            if (configuration.IsSDCard)
            {
                return await SetSDCardConfigurationAsync(configuration, device, ct);
            }

            if (configuration.IsNetworkShare)
            {
                if (configuration.IsConfigured)
                {
                    return await SetConfiguredNasConfigurationAsync(configuration, device, ct);
                }

                return await SetNasConfigurationAsync(configuration, device, ct);
            }

            throw new InvalidOperationException(@"Unexpected storage configuration");
        }

        private async Task<IImmutableList<StorageConfiguration>> BuildStorageConfigurationsAsync(
            SerialNumber serialNumber,
            IImmutableList<Disk> disks,
            IImmutableList<NetworkShare> networkShares,
            IImmutableList<CleanUpMaxAgeDisk> cleanUpMaxAgeList)
        {
            ImmutableArray<StorageConfiguration>.Builder storageConfigurations = ImmutableArray.CreateBuilder<StorageConfiguration>();
            // Keys are the storages already selected for this device, and they are matched to
            // disks by VapixDiskId.
            Dictionary<IStorage, IEnumerable<Cameras.Camera>> selectedStorageDevices = await selectedStorageService.GetSelectedStoragesAsync(serialNumber);

            foreach (Disk disk in disks)
            {
                // This is true only when a selected storage has this disk's id and reports
                // IsDatabaseOk false. With no matching storage, null == false gives false, and a
                // storage whose database is fine also gives false.
                var hasDatabaseError = selectedStorageDevices.Keys.FirstOrDefault(storage => storage.VapixDiskId == disk.Id)?.IsDatabaseOk == false;

                // Only SD cards and network shares produce entries. A disk of any other kind is
                // left out of the result.
                if (disk.IsSDCard)
                {
                    var configuration = new StorageConfiguration(disk, hasDatabaseError);
                    configuration.CleanUpMaxAgeForDisk = cleanUpMaxAgeList.First(cleanUpDisk => cleanUpDisk.Disk == disk).CleanUpMaxAge;
                    storageConfigurations.Add(configuration);
                }
                else if (disk.IsNetworkShare)
                {
                    NetworkShare networkShare = networkShares.FirstOrDefault(net => net.DiskId == disk.Id);
                    // A network-share disk is listed only when a share with the same DiskId exists
                    // and is bound. An unbound or missing share drops the disk silently.
                    if (networkShare != null && networkShare.IsBound)
                    {
                        var storageConfiguration = GetNasStorageConfiguration(disk, networkShare, hasDatabaseError);
                        storageConfiguration.CleanUpMaxAgeForDisk = cleanUpMaxAgeList.First(cleanUpDisk => cleanUpDisk.Disk == disk).CleanUpMaxAge;
                        storageConfigurations.Add(storageConfiguration);
                    }
                }
            }
            return storageConfigurations.ToImmutable();
        }

        /// <summary>
        /// Prepares a share that the device already knows, reads the share back by its nice name
        /// and mounts the disk if needed. The returned configuration always reports no database
        /// error.
        /// </summary>
        private async Task<StorageConfiguration> SetConfiguredNasConfigurationAsync(StorageConfiguration configuration, Device device, CancellationToken ct)
        {
            Log.Info($@"Preparing the already-connected network share on {device}.");
            Disk shareDisk = configuration.Disk;
            NetworkShare share = configuration.NetworkShare;

            try
            {
                await prepareStorageService.PrepareNetworkShareAsync(device, shareDisk, ct, configuration.CleanUpMaxAgeForDisk);
                // The share list is read after preparation so that the returned share reflects the
                // device's current state. If no share has that nice name, the result is null and
                // the configuration is built with a null share.
                NetworkShare networkShare = await GetNetworkShareByNiceNameAsync(device, share.NiceName, ct);
                // Status comes from the disk carried in the incoming configuration, not from a
                // fresh query, and only Inactive triggers a mount.
                if (configuration.Disk.Status == DiskStatus.Inactive)
                {
                    await TryMountDiskAsync(device, configuration.Disk.Id, ct);
                }

                return GetNasStorageConfiguration(shareDisk, networkShare, false);
            }
            catch (PrepareStorageException ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture, @"Failed to configure a connected share for {0}, Error={1}.", device, ex);
                Log.Warn(message);
                throw new StorageConfigurationException(message, ex);
            }
        }

        /// <summary>
        /// A mount failure is logged and swallowed, so the connected-share setup still returns a
        /// configuration when mounting fails.
        /// </summary>
        private async Task TryMountDiskAsync(Device device, string diskId, CancellationToken ct)
        {
            try
            {
                await diskClientWrapper.MountDiskAsync(device, diskId, ct);
            }
            catch (VapixException vapixException)
            {
                Log.Warn($@"Failed to mount disk '{diskId}' on {device}. {vapixException}.");
            }
        }

        /// <summary>
        /// Creates a new share through the prepare service using the product type of the device. It
        /// returns the disk produced by that call, paired with the share found by the nice name in
        /// NetworkShareInfo.
        /// </summary>
        private async Task<StorageConfiguration> SetNasConfigurationAsync(StorageConfiguration configuration, Device device, CancellationToken ct)
        {
            try
            {

                ProductType productType = productTypeService.Get(device.SerialNumber);
                Disk shareDisk = await prepareStorageService.PrepareNewNetworkShareAsync(device, productType, configuration.NetworkShareInfo, ct, configuration.CleanUpMaxAgeForDisk);
                NetworkShare networkShare = await GetNetworkShareByNiceNameAsync(device, configuration.NetworkShareInfo.NiceName, ct);

                return GetNasStorageConfiguration(shareDisk, networkShare, false);
            }
            catch (PrepareStorageException ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture, @"Failed to configure a new share for {0}, Error={1}.", device, ex);
                Log.Warn(message);
                throw new StorageConfigurationException(message, ex);
            }
        }

        private async Task<StorageConfiguration> SetSDCardConfigurationAsync(StorageConfiguration configuration, Device device, CancellationToken ct)
        {
            try
            {
                ProductType productType = productTypeService.Get(device.SerialNumber);

                // The disk id and cleanup max age come from the requested configuration, and the
                // database-error flag is copied into the result unchanged.
                Disk disk = await prepareStorageService.PrepareSDCardAsync(device, productType, configuration.DiskId, ct, configuration.CleanUpMaxAgeForDisk);

                // A null disk skips the return and reaches the fallback exception below, whose
                // inner exception is null.
                if (disk != null)
                {
                    return new StorageConfiguration(disk, configuration.HasDatabaseError);
                }
            }
            catch (VapixProtocolException ex)
            {
                var message = @"Failed to configure SD card storage for {0}, Error={1}.".FormatInvariant(device, ex);
                Log.Warn(message);
                throw new StorageConfigurationException(message, ex);
            }
            catch (PrepareStorageException ex)
            {
                var message = @"Failed to configure SD card storage for {0}, Error={1}.".FormatInvariant(device, ex);
                Log.Warn(message);
                throw new StorageConfigurationException(message, ex);
            }

            var fallBackMassageInvariant = @"Failed to configure SD card storage for {0}.".FormatInvariant(device);
            Log.Warn(fallBackMassageInvariant);
            throw new StorageConfigurationException(fallBackMassageInvariant, null);

        }

        /// <summary>
        /// Each call queries the device again through RetrieveNetworkSharesAsync. The first exact,
        /// case-sensitive nice-name match wins, and when nothing matches the result is null.
        /// </summary>
        private async Task<NetworkShare> GetNetworkShareByNiceNameAsync(Device device, string niceName, CancellationToken ct)
        {
            IImmutableList<NetworkShare> networkShares = await RetrieveNetworkSharesAsync(device, ct);
            return networkShares.FirstOrDefault(d => d.NiceName == niceName);
        }

        /// <summary>
        /// Both failure kinds become StorageConfigurationException. The storage-error message does
        /// not include the underlying exception, which is attached only as the inner exception.
        /// </summary>
        private async Task<IImmutableList<NetworkShare>> RetrieveNetworkSharesAsync(Device device, CancellationToken ct)
        {
            try
            {
                IImmutableList<NetworkShare> networkShares = await networkShareService.ListNetworkSharesAsync(device, ct);
                return networkShares;
            }
            catch (DeviceDiskException deviceDiskException)
            {
                var message = string.Format(CultureInfo.InvariantCulture, $"Unable to list network shares due to storage error on {device}.");

                Log.Warn(@message);
                throw new StorageConfigurationException(message, deviceDiskException);
            }
            catch (VapixException ex)
            {
                var message = @"Failed to retrieve network shares from {0}, Error={1}.".FormatInvariant(device, ex);
                Log.Warn(message);
                throw new StorageConfigurationException(message, ex);
            }
        }

        private static StorageConfiguration GetNasStorageConfiguration(Disk disk, NetworkShare networkShare, bool hasDatabaseError)
        {
            return new StorageConfiguration(disk, networkShare, hasDatabaseError);
        }

        /// <summary>
        /// Pairs a disk with its cleanup max age so the value can be looked up again by disk when
        /// configurations are built.
        /// </summary>
        private class CleanUpMaxAgeDisk
        {
            public CleanUpMaxAgeDisk(Disk disk, int cleanUpMaxAge)
            {
                CleanUpMaxAge = cleanUpMaxAge;
                Disk = disk;
            }

            public Disk Disk { get; }
            public int CleanUpMaxAge { get; }
        }
    }
}
