/*
 * Onboards a batch of setup-wizard devices and returns one success flag per device it handles. It
 * first groups devices, placing pairing cameras under the serial of their storage host. Next it
 * downloads agent packages for every group that yields a host, and only after that onboards the
 * remaining groups concurrently. Within a group the host goes first, then the tenants run in
 * parallel. Each onboarded device is registered with the cloud bridge, given a short wait and a
 * connectivity check; if registration fails, onboarding is reverted. Progress reaches listeners as
 * mediator notifications keyed by serial number, and downloaded agent files are cleaned up
 * whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.Common;
using CameraCompanion.Common.Delay;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage;
using CameraCompanion.SetupWizard.Finish;
using CameraCompanion.SetupWizard.InstallCameras.Private.TimeMeasurements;
using CameraCompanion.Telemetry;
using global::Common.ExecutionTime;
using global::Common.Mediating;
using global::Common.Telemetry;

namespace CameraCompanion.SetupWizard.Onboarding.Private
{
    internal sealed class OnboardingInstallationService : IOnboardingInstallationService
    {
        private readonly IDelayService delayService;
        private readonly IOnboardingService onboardingService;
        private readonly ICloudBridgeService cloudBridgeService;
        private readonly IDeviceConnectableService deviceConnectableService;
        private readonly IAgentAcapFileService agentAcapFileService;
        private readonly IMediator mediator;
        /// <summary>
        /// Called once per onboarding attempt, so each device gets its own timer for the telemetry
        /// duration.
        /// </summary>
        private readonly Func<IExecutionTimer> executionTimerProvider;

        public OnboardingInstallationService(IDelayService delayService, IOnboardingService onboardingService, Func<IExecutionTimer> executionTimerProvider, ICloudBridgeService cloudBridgeService, IDeviceConnectableService deviceConnectableService, IAgentAcapFileService agentAcapFileService, IMediator mediator)
        {
            this.delayService = delayService;
            this.onboardingService = onboardingService;
            this.executionTimerProvider = executionTimerProvider;
            this.cloudBridgeService = cloudBridgeService;
            this.deviceConnectableService = deviceConnectableService;
            this.agentAcapFileService = agentAcapFileService;
            this.mediator = mediator;
        }

        /// <summary>
        /// Devices whose host agent download failed are reported as failed first. Groups whose host
        /// serial matches one of them are skipped entirely, so their tenants get no onboarding
        /// attempt and no result entry. The other groups' results are flattened after them.
        /// </summary>
        public async Task<IImmutableList<OnboardingResult>> OnboardDevicesAsync(IImmutableList<WizardDevice> devices, CancellationToken ct)
        {
            using (Log.CreateDisposableContext())
            {
                try
                {
                    var onboardingGroups = GroupDevicesForOnboarding(devices);

                    // Awaited before any onboarding starts, so no group begins until every agent
                    // download has finished.
                    var failedDevices = await DownloadRequiredAgentsAsync(onboardingGroups, ct);
                    var results = ImmutableArray.CreateBuilder<OnboardingResult>();
                    results.AddRange(failedDevices.Select(d => new OnboardingResult(d, false))); // All failed.
                    results.AddRange((await Task.WhenAll(onboardingGroups
                        .Where(g => failedDevices.All(d => d.SerialNumber != g.HostSerialNumber))
                        .Select(async group => await OnboardGroupAsync(group, ct))
                    )).SelectMany(or => or));

                    return results.ToImmutable();
                }
                finally
                {
                    // Runs on success, exception or cancellation alike, so downloaded agent files
                    // do not outlive the call.
                    agentAcapFileService.CleanAgentFiles();
                }
            }
        }

        /// <summary>
        /// Gathers the host of each group that has one, downloads agents for all of them in one
        /// call and returns the hosts whose download failed. For example, with hosts A and B where
        /// B's result failed, it returns [B] and B gets a FatalError notification.
        /// </summary>
        private async Task<IImmutableList<WizardDevice>> DownloadRequiredAgentsAsync(IImmutableList<OnboardingGroup> onboardingGroups, CancellationToken ct)
        {
            var devicesWithHost = new List<WizardDevice>();
            foreach (var onboardingGroup in onboardingGroups)
            {
                if (onboardingGroup.TryGetHost(out var host))
                {
                    devicesWithHost.Add(host);
                }
            }

            // With no hosts, neither the download service nor any notification is invoked.
            if (devicesWithHost.IsEmpty())
            {
                return ImmutableArray<WizardDevice>.Empty;
            }

            NotifyInstallationProgressForDevices(devicesWithHost,
                DeviceInstallationStatus.DownloadingAgent, StatusType.Trace);

            var results = await agentAcapFileService.DownloadRequiredAgentAcapsAsync(
                devicesWithHost.ToImmutableArray(), ct).ConfigureAwait(false);
            
            var failedDevices = devicesWithHost.Where(d =>
            {
                // A host counts as failed only if a result entry matches it and reports failure; a
                // host with no matching entry is treated as downloaded.
                return results.Contains(r => r.device == (Device) d && r.succeeded == false);
            }).ToImmutableArray();

            NotifyInstallationProgressForDevices(failedDevices, 
                DeviceInstallationStatus.FailedToDownloadAgent, StatusType.FatalError);

            return failedDevices;
        }

        /// <summary>
        /// Tenants are first told they are waiting on the host (its name travels as additional
        /// data). The host is onboarded and awaited before any tenant starts, but its result is not
        /// checked before the tenants run.
        /// </summary>
        private async Task<IImmutableList<OnboardingResult>> OnboardGroupAsync(OnboardingGroup onboardingGroup, CancellationToken ct)
        {
            using (Log.CreateDisposableContext())
            {
                Log.Info($"Onboarding group: {onboardingGroup}.");
                var results = ImmutableArray.CreateBuilder<OnboardingResult>();

                if (onboardingGroup.TryGetHost(out var host))
                {
                    foreach (var device in onboardingGroup.Tenants)
                    {
                        NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.WaitingForHostDevice, StatusType.Trace,
                            ImmutableArray.Create(host.Name));
                    }

                    // Everything for host device is (almost) the same as for a device without pairing.
                    var onboardingDevice = new OnboardingDevice(host.SerialNumber, host.Credentials, host.ProductType, host.Name, externalAgentHost: null);
                    var result = await PerformOnboardingProcessAsync(host, onboardingDevice, ct);
                    results.Add(result);
                }

                // A group with no tenants ends here with just the host's result.
                if (!onboardingGroup.Tenants.Any())
                {
                    return results.ToImmutable();
                }
                
                var tenantResults = await Task.WhenAll(onboardingGroup.Tenants
                    .Select(async device =>
                    {
                        // Each tenant is onboarded with the group's host serial as its external
                        // agent host, whereas the host itself is onboarded with none.
                        var onboardingDevice = ToOnboardingDeviceWithHost(device, onboardingGroup.HostSerialNumber);
                        return await PerformOnboardingProcessAsync(device, onboardingDevice, ct);
                    }));

                results.AddRange(tenantResults);

                return results.ToImmutable();
            }
        }

        /// <summary>
        /// Runs the steps for one device: onboard, register with the cloud bridge, wait, verify
        /// connectivity. Success depends only on onboarding and cloud bridge registration; a failed
        /// connectivity check still yields true.
        /// </summary>
        private async Task<OnboardingResult> PerformOnboardingProcessAsync(WizardDevice device, OnboardingDevice onboardingDevice, CancellationToken ct)
        {
            using (Log.CreateDisposableContext())
            {
                Log.Info($"Starting onboarding process for {device}.");
                var onboardedDeviceStatus = await OnboardDeviceAsync(device, onboardingDevice, ct);

                // The failure has already been logged and sent as telemetry by OnboardDeviceAsync,
                // so only the result is returned and the cloud bridge step is skipped.
                if (!onboardedDeviceStatus.TryGetResult(out var onboardedDevice))
                {
                    return new OnboardingResult(device, false);
                }

                NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.ConfiguringCloudBridge, StatusType.Trace);

                var cloudBridgeSetupSuccess = await AddDeviceToCloudBridgeAsync(onboardedDevice, ct);

                if (cloudBridgeSetupSuccess)
                {
                    // Just wait a bit to get the device to be processed in cloudbridge before issuing connect.
                    await delayService.WaitAsync(TimeSpan.FromSeconds(5), ct);
                    // It can take some time for the agent to wake up after Onboarding and be able to respond, but we
                    // expect it to be responding by now. If not, this SetupWizard will just show the camera as not
                    // connected, but it will work in camera companion anyway.
                    await VerifyDeviceConnectivityAsync(onboardingDevice, onboardingDevice.ProductType, ct);
                    // Other devices in the batch may still be running, so the device is parked in
                    // a waiting state rather than marked finished.
                    NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.WaitingForOtherDevices, StatusType.Trace);
                    return new OnboardingResult(device, true);
                }

                NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.RevertingOnboarding, StatusType.Trace);
                // Uses CancellationToken.None so the revert still runs when the caller's token has
                // already been cancelled.
                await onboardingService.RevertOnboardingAsync(device, CancellationToken.None);

                NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.FailedToConfigureCloudBridge, StatusType.FatalError);
                return new OnboardingResult(device, false);
            }
        }

        /// <summary>
        /// Turns any non-fatal exception from the cloud bridge into false, so the caller can revert
        /// instead of the exception escaping the batch. The agent, serial, device and folder ids
        /// all come from the onboarding response.
        /// </summary>
        private async Task<bool> AddDeviceToCloudBridgeAsync(NorraRiaDeviceInfo device, CancellationToken ct)
        {
            try
            {
                await cloudBridgeService.AddDeviceAsync(device.AgentId, device.SerialNumber, device.Id, device.FolderId, ct);
                return true;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Error when adding device to the cloud bridge: {device}. {e}.");
                return false;
            }
        }

        /// <summary>
        /// Wraps the onboarding call so that failures become a failed ServiceResponse instead of
        /// exceptions. Success sends timing telemetry with a count of 1; either failure path logs
        /// and tracks an error event.
        /// </summary>
        private async Task<ServiceResponse<NorraRiaDeviceInfo>> OnboardDeviceAsync(WizardDevice wizardDevice, OnboardingDevice onboardingDevice, CancellationToken ct)
        {
            try
            {
                using (var timer = executionTimerProvider())
                {
                    var device = await onboardingService.OnboardDeviceAsync(onboardingDevice, ct);
                    // The firmware version here comes from the onboarding response, while error
                    // tracking uses the version held on the wizard device.
                    OnboardingMeasureService.SendTrackData(wizardDevice.SerialNumber, wizardDevice.ModelName,
                        device.FirmwareVersion, timer.GetTotalTime(), 1);
                    return new ServiceResponse<NorraRiaDeviceInfo>(device);
                }
            }
            catch(OnboardingException ex)
            {
                Log.Warn($"Onboarding exception when onboarding {onboardingDevice}. {ex}.");
                TrackOnboardingError(wizardDevice, ex);
                return ServiceResponse<NorraRiaDeviceInfo>.FailedResponse;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Error when onboarding device {onboardingDevice}. {e}.");
                TrackOnboardingError(wizardDevice, e);
                return ServiceResponse<NorraRiaDeviceInfo>.FailedResponse;
            }
        }

        /// <summary>
        /// Only logs a warning when the wait returns false; it neither throws nor changes the
        /// onboarding result.
        /// </summary>
        private async Task VerifyDeviceConnectivityAsync(Device device, ProductType productType, CancellationToken ct)
        {
            NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.VerifyingDeviceConnection, StatusType.Trace);
            Log.Info($"Checking connectivity for {device} after onboarding.");
            if (!await deviceConnectableService.WaitForConnectionAsync(device, productType, ct))
            {
                Log.Warn($"Contacting {device} timed out.");
            }
        }

        /// <summary>
        /// NVRs form groups first, keyed by serial. A pairing camera joins the group of its stream
        /// storage NVR, or creates a group with no host device under that serial. Any other device
        /// gets its own group. Example: NVR N1, C1 pairing to N1, C2 pairing to absent N2, C3
        /// unpaired gives N1{host N1, tenant C1}, N2{tenant C2}, C3{host C3}.
        /// </summary>
        private static IImmutableList<OnboardingGroup> GroupDevicesForOnboarding(IImmutableList<WizardDevice> wizardDevices)
        {
            // ToDictionary throws ArgumentException if two NVRs share a serial number.
            var groups = wizardDevices.OfType<WizardNvr>().ToDictionary(nvr => nvr.SerialNumber, nvr => new OnboardingGroup(nvr));

            foreach (var device in wizardDevices.Where(x => !(x is WizardNvr)))
            {
                if (device is WizardCamera camera && camera.RequirePairing)
                {
                    if (!(camera.StorageInformationProvider.Default is StreamStorageInfo storageInformation))
                    {
                        // The skipped camera joins no group, so it gets no onboarding attempt and
                        // no result entry.
                        Log.Error($"Unable to pair {camera}, paring require a stream storage configuration.");
                        continue;
                    }

                    if (groups.TryGetValue(storageInformation.NvrSerialNumber, out var group))
                    {
                        group.Tenants.Add(device);
                    }
                    else
                    {
                        Log.Info($"{device} is using existing device {storageInformation.NvrSerialNumber} as host.");
                        var newHostGroup = new OnboardingGroup(storageInformation.NvrSerialNumber);
                        newHostGroup.Tenants.Add(device);
                        groups.Add(storageInformation.NvrSerialNumber, newHostGroup);
                    }
                }
                else
                {
                    // Dictionary.Add throws ArgumentException if this serial is already a key, for
                    // example one created earlier for a pairing host.
                    groups.Add(device.SerialNumber, new OnboardingGroup(device));
                }
            }

            return groups.Values.ToImmutableArray();
        }

        private static OnboardingDevice ToOnboardingDeviceWithHost(WizardDevice device, string hostSerial)
        {
            return new OnboardingDevice(device.SerialNumber, device.Credentials, device.ProductType,
                device.Name, hostSerial);
        }

        /// <summary>
        /// Sends one onboarding-error telemetry event built from the wizard device's data; the
        /// serial number is passed through the anonymizing helper rather than added directly.
        /// </summary>
        private static void TrackOnboardingError(WizardDevice device, Exception exception)
        {
            var errorMessage = GetErrorMessage(exception);

            var trackData = TrackData.Create()
                .AddIsNvr(device is WizardNvr)
                .AddModelName(device.ModelName)
                .AddFirmwareVersion(device.FirmwareVersion)
                .AnonymizeAndAddSerialNumber(device.SerialNumber)
                .AddErrorMessage(errorMessage);

            Track.Event(TelemetryCategory.Falcon, TelemetryLabel.OnboardingError, trackData);
        }

        /// <summary>
        /// Only OnboardingException messages are sent. Any other exception is reduced to its type
        /// name, such as "TimeoutException", so its message text never reaches telemetry.
        /// </summary>
        private static string GetErrorMessage(Exception exception)
        {
            return exception is OnboardingException ex ? ex.Message : exception.GetType().Name;
        }

        private void NotifyInstallationProgressForDevices(IEnumerable<WizardDevice> devices, DeviceInstallationStatus status, 
            StatusType statusType = StatusType.Trace)
        {
            foreach (var wizardDevice in devices)
            {
                NotifyInstallationProgressForDevice(wizardDevice, status, statusType);
            }
        }

        /// <summary>
        /// Listeners tell devices apart by serial number, so a host and its tenants each get their
        /// own notifications; additionalData stays null unless a caller supplies values such as the
        /// host name.
        /// </summary>
        private void NotifyInstallationProgressForDevice(Device device, DeviceInstallationStatus status,
                StatusType statusType = StatusType.Trace,
                IImmutableList<string> additionalData = null)
        {
            mediator.NotifyNewData(new DeviceInstallStatusNotification(device.SerialNumber, status, statusType, additionalData));
        }

    }
}
