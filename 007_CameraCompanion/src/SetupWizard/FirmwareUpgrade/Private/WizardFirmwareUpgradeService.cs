/*
 * Runs a firmware upgrade for a set of wizard devices and reports each device's status through the
 * mediator as DeviceInstallStatusNotification. Devices that are not selected get an up-to-date or
 * no-firmware status right away. Each deployment needed by the selected devices is downloaded
 * once, and all downloads run in parallel; a file already on disk is reused when its hash checks
 * out. Devices are then split into one upgrade group per NVR, plus one group for the remaining
 * direct devices, and the groups install in parallel. Each device applies its deployments in
 * order, waits to be rediscovered between steps, then reconnects and commits. Download progress
 * per serial number and firmware id is kept in a shared map guarded by a lock, and old or invalid
 * firmware files are removed at the end.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Web;
using CameraCompanion.Common.Retries;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.SetupWizard.Discovery;
using CameraCompanion.SetupWizard.Finish;
using CameraCompanion.Wrappers.Vapix.FirmwareUpgrade;
using Common;
using Common.FileSystem;
using Common.Mediating;
using IFirmwareFileOperations = CameraCompanion.SetupWizard.FirmwareUpgrade.Private.IFirmwareFileOperations;

namespace CameraCompanion.SetupWizard.FirmwareUpgrade.Private
{
    internal sealed class WizardFirmwareUpgradeService : IWizardFirmwareUpgradeService
    {
        /// <summary>
        /// Passed to the retry service as the attempt limit when starting an upload, with
        /// delayBetweenReconnectionRetries between attempts.
        /// </summary>
        private const int MaxRetriesForReconnecting = 4;
        private readonly IFirmwareFileOperations firmwareFileOperations;
        private readonly IFileHashValidator fileHashValidator;
        private readonly IFirmwareDownloadManager firmwareDownloadManager;
        private readonly IFirmwareUpgradeClientWrapper firmwareUpgradeClientWrapper;
        private readonly IRediscoveryService rediscoveryService;
        private readonly IMediator mediator;
        private readonly IRetryService retryService;
        private readonly IFirmwareCommitService firmwareCommitService;
        private readonly TimeSpan delayBetweenReconnectionRetries = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Download progress notifications are sampled at this interval, so HandleFirmwareProgress
        /// sees at most about one per 100 ms for each deployment.
        /// </summary>
        private readonly TimeSpan firmwareDownloadProgressSampleRate = TimeSpan.FromMilliseconds(100);
        /// <summary>
        /// Keyed by the serial number as a string, then by firmware id, and holding the highest
        /// progress value seen. HandleFirmwareProgress multiplies the average of these values by
        /// 100 to get a percentage, so they are treated as fractions of 1.
        /// </summary>
        private readonly Dictionary<string, Dictionary<int, double>> downloadProgressMap = new Dictionary<string, Dictionary<int, double>>();
        /// <summary>
        /// Progress arrives from the Rx subscriptions of concurrent downloads, so every read and
        /// write of downloadProgressMap happens under this lock.
        /// </summary>
        private readonly object downloadProgressLock = new object();

        public WizardFirmwareUpgradeService(IFirmwareFileOperations firmwareFileOperations,
            IFileHashValidator fileHashValidator,
            IFirmwareDownloadManager firmwareDownloadManager,
            IFirmwareUpgradeClientWrapper firmwareUpgradeClientWrapper,
            IRediscoveryService rediscoveryService,
            IMediator mediator,
            IRetryService retryService,
            IFirmwareCommitService firmwareCommitService)
        {
            this.firmwareFileOperations = firmwareFileOperations;
            this.fileHashValidator = fileHashValidator;
            this.firmwareDownloadManager = firmwareDownloadManager;
            this.firmwareUpgradeClientWrapper = firmwareUpgradeClientWrapper;
            this.rediscoveryService = rediscoveryService;
            this.mediator = mediator;
            this.retryService = retryService;
            this.firmwareCommitService = firmwareCommitService;
        }

        /// <summary>
        /// The whole flow runs on the thread pool. Passing ct to Task.Run means a token that is
        /// already cancelled stops the body from starting. Every download finishes before any
        /// install starts, and cleanup runs only after every group has installed.
        /// </summary>
        public Task FirmwareUpgradeDevicesAsync(IImmutableList<WizardDevice> allDevices, IImmutableList<WizardDevice> devicesToUpgrade, CancellationToken ct)
        {
            return Task.Run(async () =>
            {
                // Unselected devices get their final status here: UpToDate when a latest firmware
                // is known, otherwise NoFirmwareFound.
                foreach (WizardDevice device in allDevices.Except(devicesToUpgrade))
                {
                    NotifyInstallationProgressForDevice(device, device.TryGetLatestFirmware(out _) ? DeviceInstallationStatus.UpToDate : DeviceInstallationStatus.NoFirmwareFound);
                }

                /* For NVR devices we need to first download all the firmware deployments.
                   Then we can upgrade in a specific order to avoid ending up with some devices in OFFLINE mode */
                var devicesGroupedByFirmware = GroupDevicesByFirmware(devicesToUpgrade);
                // Keying on the deployment means a firmware shared by several devices is fetched
                // only once.
                await Task.WhenAll(devicesGroupedByFirmware.Select(kv => DownloadFirmwareAsync(kv.Key, kv.Value.ToImmutableArray(), ct))).ConfigureAwait(false);

                var groups = GroupDevicesForFirmwareUpgrade(allDevices, devicesToUpgrade);
                // Groups run concurrently; the order inside a group is enforced by
                // InstallFirmwareAsync.
                await Task.WhenAll(groups.Select(g => InstallFirmwareAsync(g, ct))).ConfigureAwait(false);

                await RemoveInvalidAndOldFirmwareFilesAsync(allDevices).ConfigureAwait(false);
            }, ct);
        }

        /// <summary>
        /// Inverts the device-to-deployments relation, so grouping relies on the equality of
        /// FirmwareDeployment. Example: device X needs deployments A and B, and device Y needs B;
        /// the result is {A: [X], B: [X, Y]}. Every list holds at least one device.
        /// </summary>
        private static IDictionary<FirmwareDeployment, IList<WizardDevice>> GroupDevicesByFirmware(IImmutableList<WizardDevice> devices)
        {
            Dictionary<FirmwareDeployment, IList<WizardDevice>> result = new Dictionary<FirmwareDeployment, IList<WizardDevice>>();
            foreach (WizardDevice device in devices)
            {
                foreach (var firmwareDeployment in device.FirmwareDeployments)
                {
                    if (result.ContainsKey(firmwareDeployment))
                    {
                        result[firmwareDeployment].Add(device);
                    }
                    else
                    {
                        result.Add(firmwareDeployment, new List<WizardDevice> { device });
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds one group per selected NVR. Each group holds the selected non-NVR devices whose
        /// serial numbers appear in that NVR's switch list, and also all such devices, selected or
        /// not. Claimed devices are removed from directConnections, so no device lands in two
        /// groups. Example: NVR N lists C1 and C2, and C1 and D are selected; this yields group(N,
        /// upgrade [C1], connected [C1, C2]) and group(upgrade [D], no NVR).
        /// </summary>
        private static IImmutableList<FirmwareUpgradeGroup> GroupDevicesForFirmwareUpgrade(IImmutableList<WizardDevice> allDevices, IImmutableList<WizardDevice> devicesToUpgrade)
        {
            var nvrsToUpgrade = devicesToUpgrade.OfType<WizardNvr>().ToImmutableArray();
            var directConnections = devicesToUpgrade.Except(nvrsToUpgrade).ToImmutableArray();

            var upgradeGroup = ImmutableArray.CreateBuilder<FirmwareUpgradeGroup>();
            foreach (var nvr in nvrsToUpgrade)
            {
                var directlyConnectedDevicesSerialNumbers = nvr.NvrInfo.DevicesConnectedToSwitch.Select(x => x.Device.SerialNumber).ToImmutableArray();

                // This draws from all devices, so unselected devices behind the NVR are still
                // awaited after the NVR restarts.
                var connectedDevices = allDevices.Where(device =>
                    directlyConnectedDevicesSerialNumbers.Contains(device.SerialNumber)).ToImmutableArray();

                var connectedDevicesToUpgrade = directConnections.Where(device =>
                    directlyConnectedDevicesSerialNumbers.Contains(device.SerialNumber)).ToImmutableArray();

                if (connectedDevicesToUpgrade.Any())
                {
                    directConnections = directConnections.RemoveRange(connectedDevicesToUpgrade);
                }

                // A group is added even when none of its connected devices need upgrading, so the
                // NVR itself still gets upgraded.
                upgradeGroup.Add(new FirmwareUpgradeGroup(connectedDevicesToUpgrade, connectedDevices, nvr));
            }

            if (directConnections.Any())
            {
                upgradeGroup.Add(new FirmwareUpgradeGroup(directConnections, ImmutableArray<WizardDevice>.Empty, null));
            }

            return upgradeGroup.ToImmutable();
        }

        /// <summary>
        /// Downloads one deployment for the given devices unless a valid file is already on disk.
        /// Progress for this firmware id is forwarded to the devices only while the download runs;
        /// the subscription is disposed when the download ends. Web, IO and cancellation failures
        /// are logged and swallowed, so the other downloads continue. An affected device fails
        /// later, when UploadFirmwareAsync finds no valid file.
        /// </summary>
        private async Task DownloadFirmwareAsync(FirmwareDeployment deployment, IImmutableList<WizardDevice> devices, CancellationToken ct)
        {
            try
            {
                // The list is never empty, because GroupDevicesByFirmware only creates lists that
                // already contain a device.
                string modelName = devices.First().ModelName;

                if (await ValidFirmwareOnDiskAsync(deployment.FirmwareId, modelName, deployment.Hash))
                {
                    return;
                }

                foreach (WizardDevice device in devices)
                {
                    // Registering 0 makes this firmware id count in each device's average before
                    // any progress arrives. An existing entry is kept, since its value is already
                    // at least 0.
                    TryAddOrUpdateFirmwareDownloadProgress(device.SerialNumber, deployment.FirmwareId, 0, out _);
                }

                using (mediator.DataObservable<FirmwareDownloadProgressNotification>()
                           .Where(n => n.FirmwareId == deployment.FirmwareId)
                           .Sample(firmwareDownloadProgressSampleRate)
                           .Subscribe(n => HandleFirmwareProgress(n, devices)))
                {
                    await firmwareDownloadManager.DownloadFirmwareAsync(deployment.Version, deployment.FirmwareId, modelName, ct);
                }
            }
            catch (TelvonexWebException e)
            {
                Log.Warn($"Couldn't download firmware {deployment.Version} for {devices.Select(d => d.SerialNumber).Aggregate((s1,s2)=>s1+" "+s2)}. {e}");
            }
            catch (IOException e)
            {
                Log.Warn($"Failed to open firmware id {deployment.FirmwareId} version {deployment.Version} for {devices.Select(d => d.SerialNumber).Aggregate((s1, s2) => s1 + " " + s2)}. {e}");
            }
            catch (OperationCanceledException)
            {
                Log.Warn($"Firmware download canceled: { deployment.Version } for { devices.Select(d => d.SerialNumber).Aggregate((s1, s2) => s1 + " " + s2)}.");
            }
        }

        /// <summary>
        /// Records the new progress for each device and publishes that device's download
        /// percentage. The percentage is the average over all firmware ids tracked for the device.
        /// Example: 0.5 for id 7 and 0.2 for id 9 average to 0.35, which is published as "35".
        /// </summary>
        private void HandleFirmwareProgress(FirmwareDownloadProgressNotification notification, IImmutableList<WizardDevice> devices)
        {
            foreach (WizardDevice device in devices)
            {
                if (!TryAddOrUpdateFirmwareDownloadProgress(device.SerialNumber, notification.FirmwareId, notification.Progress, out var firmwareDownloadProgress))
                {
                    // No change in firmware download progress
                    return;
                }

                if (!firmwareDownloadProgress.Any())
                {
                    return;
                }

                // Math.Round uses banker's rounding by default, so an exact 42.5 becomes 42.
                int firmwareDownloadPercentage = (int)Math.Round(firmwareDownloadProgress.Values.Average() * 100);
                NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.DownloadingFirmware, StatusType.Trace, ImmutableArray.Create(firmwareDownloadPercentage.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Under the lock, creates the per-device map on first use and keeps progress from going
        /// backwards. A value equal to or below the stored one returns false with a null map.
        /// Otherwise the value is stored and a copy is returned, so the caller can average it
        /// outside the lock without racing other writers.
        /// </summary>
        private bool TryAddOrUpdateFirmwareDownloadProgress(SerialNumber serialNumber, int firmwareId, double progress, out Dictionary<int, double> firmwareDownloadsToReturn)
        {
            lock (downloadProgressLock)
            {
                firmwareDownloadsToReturn = null;

                if (!downloadProgressMap.TryGetValue((string)serialNumber, out Dictionary<int, double> firmwareDownloads))
                {
                    firmwareDownloads = new Dictionary<int, double>();
                    downloadProgressMap[(string)serialNumber] = firmwareDownloads;
                }

                if (firmwareDownloads.TryGetValue(firmwareId, out double firmwareDownloadProgress) && firmwareDownloadProgress >= progress)
                {
                    // No change in firmware download progress
                    return false;
                }

                firmwareDownloads[firmwareId] = progress;
                firmwareDownloadsToReturn = new Dictionary<int, double>(firmwareDownloads);
                return true;
            }
        }

        /// <summary>
        /// If the group has a power provider device, its selected devices are first marked
        /// WaitingForHostDevice. The provider then upgrades and waits for all its connected
        /// devices, selected or not, to reconnect. Only after that do the selected devices upgrade
        /// in parallel; without a provider they start at once. The provider's outcome is only
        /// reported in its own status.
        /// </summary>
        private async Task InstallFirmwareAsync(FirmwareUpgradeGroup group, CancellationToken ct)
        {
            Log.Info($"Performing upgrade on group {group}.");

            if (group.TryGetPowerProviderDevice(out var powerProvider))
            {
                foreach (WizardDevice device in group.ConnectedDevicesToUpgrade)
                {
                    NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.WaitingForHostDevice, StatusType.Trace, ImmutableArray.Create(powerProvider.Name));
                }

                await UpgradeFirmwareAsync(powerProvider, group.AllConnectedDevices.ToImmutableArray(), ct);
            }

            await Task.WhenAll(group.ConnectedDevicesToUpgrade.Select(d => UpgradeFirmwareAsync(d, ImmutableArray<WizardDevice>.Empty, ct)));
        }

        /// <summary>
        /// Returns true only when a path exists for the id and the file's hash matches. An IO or
        /// access error while hashing counts as invalid but leaves the file in place. A hash
        /// mismatch deletes the file, so it is not reused.
        /// </summary>
        private async Task<bool> ValidFirmwareOnDiskAsync(int firmwareId, string modelName, string firmwareHash)
        {
            string firmwarePath = await firmwareFileOperations.TryGetFirmwarePathForIdAsync(firmwareId);
            if (string.IsNullOrWhiteSpace(firmwarePath))
            {
                Log.Info($"Firmware file missing on disk for {modelName}.");
                return false;
            }

            bool firmwareIsValid;
            try
            {
                firmwareIsValid = fileHashValidator.ValidateHash(firmwarePath, firmwareHash);
            }
            catch (IOException e)
            {
                Log.Warn($"Unable to validate hash for firmware file for {modelName}. Exception: {e}");
                return false;
            }
            catch (UnauthorizedAccessException e)
            {
                Log.Warn($"Unable to validate hash for firmware file for {modelName}. Exception: {e}");
                return false;
            }

            if (firmwareIsValid)
            {
                return true;
            }

            Log.Warn($"Firmware file hash is not valid for {modelName}, removing file.");
            await firmwareFileOperations.RemoveFileAsync(firmwareId);

            return false;
        }

        /// <summary>
        /// Applies the device's deployments in list order. The status message carries the version
        /// and, for multi-step paths, the step number and the total (for example "7.10", "2", "3").
        /// The trace data carries the from-version and the to-version. Any failure publishes
        /// FailedToUpgradeFirmware and stops the remaining steps.
        /// </summary>
        private async Task UpgradeFirmwareAsync(WizardDevice device, IImmutableList<WizardDevice> connectedDevices, CancellationToken ct)
        {
            // Example: current version 6.50 with deployments 7.10 and 8.40 is logged as "6.50
            // (current) -> 7.10 -> 8.40".
            string upgradePath = device.FirmwareDeployments.Select(d => d.Version).Aggregate(device.FirmwareVersion + " (current)", (d1, d2) => d1 + " -> " + d2);
            Log.Info($"Upgrade device {device}. Upgrade path: {upgradePath}");

            ImmutableArray<string>.Builder statusMessage = ImmutableArray.CreateBuilder<string>();
            ImmutableArray<string>.Builder traceData = ImmutableArray.CreateBuilder<string>();

            int upgradeCount = 1;
            string lastSuccessfulFirmwareVersion = device.FirmwareVersion;
            foreach (var deployment in device.FirmwareDeployments)
            {
                statusMessage.Clear();
                traceData.Clear();

                statusMessage.Add(deployment.Version);
                if (device.FirmwareDeployments.Count > 1)
                {
                    statusMessage.Add(upgradeCount.ToString(CultureInfo.InvariantCulture));
                    statusMessage.Add(device.FirmwareDeployments.Count.ToString(CultureInfo.InvariantCulture));
                }

                traceData.Add(lastSuccessfulFirmwareVersion.ToString(CultureInfo.InvariantCulture));
                traceData.Add(deployment.Version.ToString(CultureInfo.InvariantCulture));

                NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.InstallingFirmware, StatusType.Trace, statusMessage.ToImmutableArray());

                var (uploadSuccessful, failureReason) = await UploadFirmwareAsync(device, deployment, ct);
                if (!uploadSuccessful)
                {
                    NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.FailedToUpgradeFirmware, StatusType.Error, traceData.ToImmutableArray(), failureReason);
                    return;
                }

                // If it's not last deployment
                if (!deployment.Equals(device.FirmwareDeployments.Last()))
                {
                    NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.DeviceRestarting);
                    var status = await rediscoveryService.WaitForDeviceAsync(device.ProductType, device, ct);
                    if (status == Devices.DeviceConnection.ConnectionStatus.NoContact)
                    {
                        Log.Warn($"Could not contact device {device} in preparation for upgrading next firmware deployment");
                        NotifyInstallationProgressForDevice(
                            device, DeviceInstallationStatus.FailedToUpgradeFirmware, StatusType.Error, traceData.ToImmutableArray(),
                            $"Could not contact device in preparation for upgrading next firmware. Firmware number {upgradeCount} of {device.FirmwareDeployments.Count}");
                        return;
                    }

                    // Advanced only after a step is confirmed by rediscovery, so the trace of a
                    // later failure names the correct starting version.
                    lastSuccessfulFirmwareVersion = deployment.Version;
                    upgradeCount++;
                }
            }

            // Last upgrade is done, wait for devices to restart and mark all devices as updated
            bool deviceConnected = await WaitForDevicesToReconnectAsync(device, connectedDevices, ct);

            // Commit current firmware
            bool firmwareCommitted = await firmwareCommitService.CommitCurrentFirmwareAsync(device, ct).ConfigureAwait(false);

            if (!deviceConnected || !firmwareCommitted)
            {
                NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.FailedToUpgradeFirmware, StatusType.Error, traceData.ToImmutableArray(),
                    $"Error occurred after device update. Connection: {deviceConnected}. Committed: {firmwareCommitted}");
                return;
            }

            NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.DoneInstallingFirmware);
        }

        /// <summary>
        /// Rechecks the file on disk right before uploading; a hash mismatch deletes the file here
        /// as well. It then opens the file and starts the upgrade through the retry service. The
        /// returned reason becomes the failure text in the device status.
        /// </summary>
        private async Task<(bool successful, string failureReason)> UploadFirmwareAsync(WizardDevice device, FirmwareDeployment deployment, CancellationToken ct)
        {
            Log.Info($"Upgrading device {device} with version: {deployment.Version}");
            if (!await ValidFirmwareOnDiskAsync(deployment.FirmwareId, device.ModelName, deployment.Hash))
            {
                return (false, $"No valid firmware file on disk. FwId: {deployment.FirmwareId} Version: {deployment.Version}");
            }

            Stream firmware = null;
            try
            {
                firmware = await TryGetFirmwareStreamAsync(deployment.FirmwareId);
                if (firmware == null)
                {
                    Log.Warn($"Could not upgrade device {device}. Could not find firmware file.");
                    return (false, "Could not upgrade device, could not find firmware file");
                }

                bool uploaded = await retryService.RetryAsync(() => firmwareUpgradeClientWrapper.StartFirmwareUpgradeAsync(device, firmware, ct), MaxRetriesForReconnecting, delayBetweenReconnectionRetries, ct, r => r);
                // Closed right after the upload. The finally block covers the exception paths, and
                // disposing an already closed Stream is harmless.
                firmware.Close();

                if (!uploaded)
                {
                    Log.Warn($"Could not upload firmware version {deployment.Version} to device {device}.");
                    return (false, $"Failed to upload firmware. Version {deployment.Version}");
                }

                // Published only after the upload succeeds.
                mediator.NotifyNewData(new FirmwareUpgradedNotification(device.SerialNumber));
                return (true, string.Empty);
            }
            catch (OperationCanceledException e)
            {
                Log.Warn($"Firmware installation canceled for {device}. {e}");
                return (false, "Firmware upgrade cancelled");
            }
            catch (VapixException e)
            {
                Log.Warn($"Could not upload firmware version {deployment.Version} to device {device}. {e}.");
                return (false, "Vapix exception occurred. " + e.Message + ".");
            }
            catch (IOException e)
            {
                Log.Warn($"Failed to open firmware id {deployment.FirmwareId} version " +
                         $"{deployment.Version} for {device}. {e}");

                return (false, $"IOException when opening firmware file. Firmware Id: {deployment.FirmwareId}, Version: {deployment.Version}");
            }
            finally
            {
                firmware?.Dispose();
            }
        }
        
        /// <summary>
        /// Returns null when no path is known. An exception from opening the file propagates to the
        /// IOException handler in UploadFirmwareAsync.
        /// </summary>
        private async Task<Stream> TryGetFirmwareStreamAsync(int firmwareId)
        {
            var firmwarePath = await firmwareFileOperations.TryGetFirmwarePathForIdAsync(firmwareId);
            return firmwarePath is null ? null : firmwareFileOperations.OpenFirmwareFile(firmwarePath);
        }

        /// <summary>
        /// Returns false only when the upgraded device itself is not found. The dependent devices
        /// are awaited, but their statuses are not checked, so a NoContact from them still returns
        /// true.
        /// </summary>
        private async Task<bool> WaitForDevicesToReconnectAsync(WizardDevice device, IImmutableList<WizardDevice> dependentDevices, CancellationToken ct)
        {
            NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.DeviceRestarting);
            var status = await rediscoveryService.WaitForDeviceAsync(device.ProductType, device, ct);

            if (status == Devices.DeviceConnection.ConnectionStatus.NoContact)
            {
                Log.Warn($"Could not contact {device} after firmware upgrade.");
                return false;
            }

            // All the waits start at once, so the total wait is roughly that of the slowest
            // device.
            Task<Devices.DeviceConnection.ConnectionStatus>[] dependentDevicesTasks = dependentDevices.Select(d => rediscoveryService.WaitForDeviceAsync(d.ProductType, d, ct)).ToArray();
            
            if (dependentDevicesTasks.Any())
            {
                NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.WaitingForConnectedDevicesToRestart);
            }

            await Task.WhenAll(dependentDevicesTasks);

            return true;
        }

        /// <summary>
        /// Skips devices with no known latest firmware. For the others, files are pruned by model
        /// name against the latest version, after every install has finished.
        /// </summary>
        private async Task RemoveInvalidAndOldFirmwareFilesAsync(IImmutableList<WizardDevice> devices)
        {
            foreach (WizardDevice device in devices)
            {
                if (!device.TryGetLatestFirmware(out string latestFirmware))
                {
                    continue;
                }

                await firmwareFileOperations.RemoveInvalidAndOldFilesAsync(device.ModelName, latestFirmware);
            }
        }

        /// <summary>
        /// Every status in the flow passes through here, with the 0u and false arguments held
        /// fixed.
        /// </summary>
        private void NotifyInstallationProgressForDevice(Device device, DeviceInstallationStatus status, StatusType statusType = StatusType.Trace, IImmutableList<string> additionalData = null, string reason = null)
        {
            mediator.NotifyNewData(
                new DeviceInstallStatusNotification(device.SerialNumber,
                    status,
                    statusType,
                    additionalData,
                    0u,
                    false,
                    reason));
        }
    }
}
