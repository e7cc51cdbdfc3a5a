/*
 * Manages encryption of an NVR's single disk, the one listed with id "HDD_DISK", through a disk
 * client wrapper, and only when the device exposes the "disk-management" API. The query methods
 * each check that API, fetch the disk, and then read its encryption flag, status or capabilities.
 * EncryptDiskAsync branches on the setup wizard's chosen action. It either encrypts and formats
 * the disk with a new passphrase or re-enables encryption with the current one, and it posts
 * progress through the mediator. Most public methods log failures and return a boolean rather than
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix.Disks;
using CameraCompanion.Devices.Api;
using CameraCompanion.Devices.Storage.Disks;
using CameraCompanion.Wrappers.Vapix.Disks;

namespace CameraCompanion.Devices.Nvr.Storage.Private
{
    internal class NvrDiskEncryptionService : INvrDiskEncryptionService
    {
        private readonly IApiService apiService;
        private readonly IDiskClientWrapper diskClientWrapper;
        private readonly global::Common.Mediating.IMediator mediator;

        public NvrDiskEncryptionService(IApiService apiService, IDiskClientWrapper diskClientWrapper, global::Common.Mediating.IMediator mediator)
        {
            this.apiService = apiService;
            this.diskClientWrapper = diskClientWrapper;
            this.mediator = mediator;
        }

        /// <summary>
        /// Returns true when nothing needs doing or the chosen sequence finished. Returns false for
        /// the Error action, when no disk is found, or on any non-fatal exception. NoAction and
        /// NotSupported return before any call to the device.
        /// </summary>
        public async Task<bool> EncryptDiskAsync(Device device, SetupWizard.Passphrase.DiskEncryptionInformation diskEncryptionInformation, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(diskEncryptionInformation);

            switch (diskEncryptionInformation.Action)
            {
                case SetupWizard.Passphrase.EncryptionAction.NoAction:
                case SetupWizard.Passphrase.EncryptionAction.NotSupported:
                    return true;
                case SetupWizard.Passphrase.EncryptionAction.Error:
                    return false;
            }

            try
            {
                var disk = await GetDiskAsync(device, ct);

                if (disk == null)
                {
                    Log.Warn($"Failed to enable disk encryption on {device}. Failed to get disk.");
                    return false;
                }

                // Only NewPassphrase and UseCurrentPassphrase get a sequence. Any enum value not
                // handled by either switch reaches the default and throws.
                switch (diskEncryptionInformation.Action)
                {
                    case SetupWizard.Passphrase.EncryptionAction.NewPassphrase:
                        await EncryptDiskAsync(device, diskEncryptionInformation.Passphrase, disk, ct);
                        break;
                    case SetupWizard.Passphrase.EncryptionAction.UseCurrentPassphrase:
                        await EnableEncryptionAsync(device, diskEncryptionInformation.Passphrase, disk, ct);
                        break;
                    default:
                        throw Asserter.FailException($"Unknown enum value: {diskEncryptionInformation.Action}");
                }

                return true;
            }
            catch (global::System.Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to enable disk encryption on {device}. {e}");
                return false;
            }
        }

        /// <summary>
        /// True only when the API exists, the HDD disk is found, its capabilities report encryption
        /// support and it is not yet encrypted. Every other path, including a non-fatal exception,
        /// ends in false.
        /// </summary>
        public async Task<bool> ShouldEnableEncryptionAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            try
            {
                if (!await SupportsDiskManagementCgiAsync(device, ct)) return false;

                var disk = await GetDiskAsync(device, ct);
                if (disk == null) return false;

                if (await DiskSupportsEncryptionInternalAsync(device, disk, ct))
                {
                    return !disk.IsDiskEncrypted;
                }
            }
            catch (global::System.Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to determine if disk encryption should be enabled: {device}. {e}");
            }
            return false;
        }

        /// <summary>
        /// Only VapixException is caught here, so other exceptions from the wrapper or API check
        /// reach the caller. True means an encrypted disk whose status is Unmounted.
        /// </summary>
        public async Task<bool> DiskNeedsToBeMountedAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            try
            {
                if (!await SupportsDiskManagementCgiAsync(device, ct)) return false;

                var disk = await GetDiskAsync(device, ct);
                if (disk == null || !disk.IsDiskEncrypted) return false;

                return disk.Status == DiskStatus.Unmounted;
            }
            catch (Telvonex.Vapix.VapixException e)
            {
                Log.Warn($"Failed to determine whether disk needs to be mounted on device: {device}. {e}");
            }
            return false;
        }

        /// <summary>
        /// Failure defaults to true here, unlike the sibling queries. False comes only from a
        /// missing API, a missing disk, an unencrypted disk or an Active status. For example, an
        /// encrypted Unmounted disk logs a warning and returns true, and so does a caught
        /// VapixException.
        /// </summary>
        public async Task<bool> DiskNeedsToBeConfiguredAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            try
            {
                if (!await SupportsDiskManagementCgiAsync(device, ct)) return false;

                var disk = await GetDiskAsync(device, ct);
                if (disk == null || !disk.IsDiskEncrypted || disk.Status == DiskStatus.Active) return false;

                if (disk.Status == DiskStatus.Locked)
                {
                    Log.Info($"Disk encryption passphrase is missing on: {device}");
                    return true;
                }

                Log.Warn($"Disk needs to be configured. Disk on {device} is encrypted with status: {disk.Status}.");
                return true;
            }
            catch (Telvonex.Vapix.VapixException e)
            {
                Log.Warn($"Failed to determine whether disk needs to be configured on device: {device}. {e}");
            }
            return true;
        }

        /// <summary>
        /// No null check and no catch, so exceptions from the API check, the disk listing or the
        /// capabilities call reach the caller.
        /// </summary>
        public async Task<bool> DiskSupportsEncryptionAsync(Device device, CancellationToken ct)
        {
            if (!await SupportsDiskManagementCgiAsync(device, ct))
            {
                return false;
            }

            var disk = await GetDiskAsync(device, ct);

            return disk != null && await DiskSupportsEncryptionInternalAsync(device, disk, ct);
        }

        private async Task<bool> DiskSupportsEncryptionInternalAsync(Device device, Disk disk, CancellationToken ct)
        {
            // Capabilities are requested per call for the given disk id; nothing is cached.
            var capabilities = await diskClientWrapper.GetCapabilitiesAsync(device, disk.Id, ct);

            return capabilities.IsEncryptionSupported;
        }

        /// <summary>
        /// Returns null instead of throwing when listing fails with DeviceDiskException or when no
        /// disk has the expected id. Every caller treats null as "no disk".
        /// </summary>
        private async Task<Disk> GetDiskAsync(Device device, CancellationToken ct)
        {
            IEnumerable<Disk> disks;
            try
            {
                disks = await diskClientWrapper.ListDisksAsync(device, ProductInfo.ProductType.PritaRo, ct);
            }
            catch (DeviceDiskException e)
            {
                Log.Warn($"Error when listing disks on {device}. {e}");
                return null;
            }

            if (TryGetHddDisk(disks, out var disk))
            {
                return disk;
            }
            Log.Warn($"Failed to get expected disk information from {device}");
            return null;
        }

        private static bool TryGetHddDisk(IEnumerable<Disk> disks, out Disk disk)
        {
            // SingleOrDefault throws InvalidOperationException if more than one disk has this id.
            // GetDiskAsync does not catch that exception.
            disk = disks.SingleOrDefault(d => d.Id == "HDD_DISK");
            return disk != null;
        }

        /// <summary>
        /// UseCurrentPassphrase path. Encryption is disabled and then enabled again with the given
        /// passphrase, then the disk is mounted, and there is no format step. If any call throws,
        /// the steps after it do not run.
        /// </summary>
        private async Task EnableEncryptionAsync(Device device, string passphrase, Disk disk, CancellationToken ct)
        {
            NotifyInstallationProgressForDevice(device, SetupWizard.Finish.DeviceInstallationStatus.ConfiguringDisk);

            await diskClientWrapper.DisableEncryptionAsync(device, disk.Id, ct);
            await diskClientWrapper.EnableEncryptionAsync(device, disk.Id, passphrase, ct);
            await diskClientWrapper.MountDiskAsync(device, disk.Id, ct);
        }

        /// <summary>
        /// NewPassphrase path. An Active disk is unmounted first, and a failed unmount is only
        /// logged so the sequence goes on. The disk is then encrypted, formatted as XFS and
        /// mounted, and ConfiguringDisk is posted both before and after the format.
        /// </summary>
        private async Task EncryptDiskAsync(Device device, string passphrase, Disk disk, CancellationToken ct)
        {
            NotifyInstallationProgressForDevice(device, SetupWizard.Finish.DeviceInstallationStatus.ConfiguringDisk);

            if (disk.Status == DiskStatus.Active)
            {
                try
                {
                    await diskClientWrapper.UnmountDiskAsync(device, disk.Id, ct);
                }
                catch (Telvonex.Vapix.VapixException e)
                {
                    Log.Warn($"Failed to unmount disk on device: {device}. {e}.");
                }
            }
            
            await diskClientWrapper.EnableEncryptionAsync(device, disk.Id, passphrase, ct);
            await diskClientWrapper.FormatDiskAsync(device, disk.Id, DiskFileSystem.Xfs, ct);

            NotifyInstallationProgressForDevice(device, SetupWizard.Finish.DeviceInstallationStatus.ConfiguringDisk);

            await diskClientWrapper.MountDiskAsync(device, disk.Id, ct);
        }

        private void NotifyInstallationProgressForDevice(Device device,
            SetupWizard.Finish.DeviceInstallationStatus status,
            SetupWizard.StatusType statusType = SetupWizard.StatusType.Trace)
        {
            // The notification is keyed by the device's serial number. The status type is Trace
            // unless a caller passes another.
            mediator.NotifyNewData(new SetupWizard.DeviceInstallStatusNotification(device.SerialNumber, status, statusType));
        }

        private async Task<bool> SupportsDiskManagementCgiAsync(Device device, CancellationToken ct)
        {
            // Checks the API by name only, with no minimum version.
            return await apiService.IsApiAvailableAsync(device, "disk-management", ct);
        }
    }
}
