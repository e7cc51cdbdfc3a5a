/*
 * Restores a camera's earlier recording storage during setup by reading the recording
 * configurations held in its action rules. SetStorageInformation parses configurations for every
 * video source, takes the first non-blank storage id and looks it up among the camera's disks. An
 * SD card disk goes to the SD card assignment service. Any other disk is traced to a network
 * share, whose address is matched against the supplied NVRs. Only success sets
 * StorageInformationProvider; every other path logs and returns without touching it.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Telvonex.Core.Logging;
using Telvonex.Vapix.Disks;
using Telvonex.Vapix.Shares;
using CameraCompanion.Recordings.Schedules;
using CameraCompanion.SetupWizard;

namespace CameraCompanion.Devices.Storage.Private
{
    using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
    using CameraCompanion.Devices.Storage.SDCard;

    /// <summary>
    /// Determines how to handle a camera if it is already has an action rules setup for recordings.
    /// </summary>
    internal class AlreadyInstalledStorageSelector : IStorageSelectorPlugin
    {
        private readonly IScheduledRecordingService scheduledRecordingService;
        private readonly ISDCardAssignmentService sdCardAssignmentService;

        public AlreadyInstalledStorageSelector(IScheduledRecordingService scheduledRecordingService, ISDCardAssignmentService sdCardAssignmentService)
        {
            this.scheduledRecordingService = scheduledRecordingService;
            this.sdCardAssignmentService = sdCardAssignmentService;
        }

        public StorageTypePriority Priority => StorageTypePriority.AlreadyInstalled;

        public void SetStorageInformation(WizardCamera wizardCamera, IImmutableList<WizardNvr> nvrs)
        {
            using (Log.CreateDisposableContext())
            {
                // Sources are indexed 0 to VideoSourceCount - 1 and their configurations are
                // flattened into one array, so with two sources both sets are searched; a count of
                // zero gives an empty range.
                ImmutableArray<ScheduledRecordConfiguration> scheduledRecordConfigs = Enumerable.Range(0, wizardCamera.VideoSourceCount)
                    .SelectMany(videoSourceIndex => scheduledRecordingService.ParseToRecordConfigurations(wizardCamera.SerialNumber, wizardCamera.ActionRules, (uint)videoSourceIndex))
                    .ToImmutableArray();

                // Without any parsed configuration the camera is treated as having no earlier
                // storage, so nothing is assigned.
                if (!scheduledRecordConfigs.Any())
                {
                    return;
                }

                Log.Info($"Camera {wizardCamera} has action rules configured. Determining previous storage.");

                // A camera that needs pairing is left unassigned even though it carries old rules.
                if (wizardCamera.RequirePairing)
                {
                    Log.Error($"Camera {wizardCamera} requires pairing, but have old action rules configured.");
                    return;
                }

                // Ids are scanned in source order, skipping null, empty and whitespace ones, so
                // ids "", " ", "X" give "X"; any later differing ids are ignored.
                string? storageId = scheduledRecordConfigs.Select(c => c.StorageId).FirstOrDefault(id => !string.IsNullOrWhiteSpace(id));

                if (storageId == null)
                {
                    Log.Warn($"Unable to extract storage id for {wizardCamera} from previous storage.");
                    return;
                }

                Log.Info($"Camera {wizardCamera} has previously configured storage on '{storageId}'");

                // Disk ids are compared with string equality, which is ordinal and case-sensitive.
                Disk? previousDisk = wizardCamera.Disks.FirstOrDefault(disk => disk.Id == storageId);

                if (previousDisk == null)
                {
                    Log.Info($"Camera {wizardCamera} has action rules, but no disk with {storageId} could be found.");
                    return;
                }

                if (previousDisk.IsSDCard)
                {
                    // Every SD card must be supported, and the service then builds the provider
                    // from all disks and the source count, not only the earlier disk.
                    if (!wizardCamera.ContainsOnlySupportedSdCards)
                    {
                        Log.Warn($"Camera {wizardCamera} has unsupported SD cards, but have old action rules configured for them.");
                        return;
                    }

                    if (sdCardAssignmentService.TryCreateStorageProvider(wizardCamera.Disks, wizardCamera.VideoSourceCount, out IProvideStorageInformation provider))
                    {
                        Log.Info($"Camera {wizardCamera} is successfully assigned SD card storage");
                        wizardCamera.StorageInformationProvider = provider;
                        return;
                    }

                    Log.Warn($"Failed to assign camera {wizardCamera} to SD card storage.");
                    return;
                }

                // For a non-SD disk the earlier storage is the network share whose DiskId equals
                // the storage id.
                NetworkShare? previousNetworkShare = wizardCamera.NetworkShares.FirstOrDefault(share => share.DiskId == storageId);

                if (previousNetworkShare == null)
                {
                    Log.Warn($"Unable to get network share for {wizardCamera} with previous storage disk id {storageId}.");
                    return;
                }

                WizardNvr? nvrToAssign = nvrs.FirstOrDefault(WithMatching(previousNetworkShare.Address));

                if (nvrToAssign == default(WizardNvr))
                {
                    Log.Warn($"Unable to find available NVR for {wizardCamera}'s network share with address '{previousNetworkShare.Address}'");
                    return;
                }

                Log.Info($"Camera {wizardCamera} is successfully assigned previously configured network share");

                // The provider is built from the matched NVR's info and name plus the camera's
                // serial number.
                wizardCamera.StorageInformationProvider = new SimpleStorageProvider(new NvrDeviceStorageInfo(nvrToAssign.NvrInfo, nvrToAssign.Name, wizardCamera.SerialNumber));
            }
        }

        /// <summary>
        /// Builds the NVR predicate: the share address must exactly equal, by ordinal comparison,
        /// the NVR's IPv4 or IPv6 address, so the same IPv6 address written in another form does
        /// not match.
        /// </summary>
        private static Func<WizardNvr, bool> WithMatching(string address)
        {
            return nvr =>
            {
                string ipv4 = nvr.NvrInfo.Ipv4Info.Address;
                string ipv6 = nvr.NvrInfo.Ipv6Info.Ipv6Address;
                return address.Equals(ipv4, StringComparison.Ordinal)
                    || address.Equals(ipv6, StringComparison.Ordinal);
            };
        }
    }
}
