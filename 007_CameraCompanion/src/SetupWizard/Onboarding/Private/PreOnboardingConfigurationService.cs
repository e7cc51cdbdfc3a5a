/*
 * Runs the pre-onboarding configuration steps for all devices concurrently and returns the devices
 * that finished, each carrying its new credentials. For each device the order is HTTPS, optional
 * disk encryption, DNS, time, optional firmware purge, IPv6, optional root password change, then
 * credential registration. Status notifications go out through the mediator as the steps run. Most
 * failed steps are reported as errors and the sequence goes on. Only a failed disk encryption or
 * root user update is fatal and drops the device from the result.
 */
namespace CameraCompanion.SetupWizard.Onboarding.Private
{
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Vapix;
    using Telvonex.Vapix.FirmwareManagement;
    using global::Common;
    using Credentials;
    using CameraCompanion.Common.Constants;
    using Devices;
    using Devices.Api;
    using Devices.Nvr.Storage;
    using Devices.Storage;
    using Devices.TimeSettings;
    using Devices.Users;
    using global::Common.Mediating;
    using Passphrase;
    using SetupWizard.Finish;
    using SetupWizard.DnsInstallation;
    using SetupWizard.InstallCameras;
    using SetupWizard.IPv6;
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Wrappers.Vapix.FirmwareManagement;

    /// <summary>
    /// Some configuration steps, like switching to HTTPS and setting up the device user, have to complete before a device
    /// can be onboarded. This service configures the devices and outputs status updates. 
    /// </summary>
    internal sealed class PreOnboardingConfigurationService : IPreOnboardingConfigurationService
    {
        private readonly IDnsInstallation dnsInstallation;
        private readonly ITimeInstallation timeInstallation;
        private readonly IDeviceUserService deviceUserService;
        private readonly INetworkCredentialsService networkCredentialsService;
        private readonly IIpv6Installation ipv6Installation;
        private readonly IMediator mediator;
        private readonly IProtocolSchemeInstallationService protocolSchemeInstallationService;
        private readonly INvrDiskEncryptionService nvrDiskEncryptionService;
        private readonly IFirmwareManagementClientWrapper firmwareManagementClientWrapper;
        private readonly IApiService apiService;

        public PreOnboardingConfigurationService(
            IDnsInstallation dnsInstallation,
            ITimeInstallation timeInstallation,
            IDeviceUserService deviceUserService,
            INetworkCredentialsService networkCredentialsService,
            IIpv6Installation ipv6Installation,
            IMediator mediator,
            IProtocolSchemeInstallationService protocolSchemeInstallationService,
            INvrDiskEncryptionService nvrDiskEncryptionService,
            IFirmwareManagementClientWrapper firmwareManagementClientWrapper,
            IApiService apiService)
        {
            this.dnsInstallation = dnsInstallation;
            this.timeInstallation = timeInstallation;
            this.deviceUserService = deviceUserService;
            this.networkCredentialsService = networkCredentialsService;
            this.ipv6Installation = ipv6Installation;
            this.mediator = mediator;
            this.protocolSchemeInstallationService = protocolSchemeInstallationService;
            this.nvrDiskEncryptionService = nvrDiskEncryptionService;
            this.firmwareManagementClientWrapper = firmwareManagementClientWrapper;
            this.apiService = apiService;
        }

        public async Task<IImmutableList<WizardDevice>> ConfigureDevicesAsync(
            IImmutableList<WizardDevice> devices,
            string siteId,
            DevicePassword password,
            IDictionary<SerialNumber, DiskEncryptionInformation> diskEncryptionInformation,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(devices);
            Parameter.RequiresNotNullOrWhiteSpace(siteId);

            // A device with no entry in the dictionary gets the default pair, whose null Value
            // skips encryption. The dictionary itself must be non-null, because it is searched for
            // each device. Select is lazy, so every device task starts when WhenAll enumerates it.
            IEnumerable<Task<WizardDevice>> installationTasks = devices.Select(d => ConfigureDeviceAsync(d, password, diskEncryptionInformation.SingleOrDefault(i => i.Key == d.SerialNumber).Value, ct));
            // WhenAll keeps input order. An exception from any device task that is not caught
            // inside it faults the whole call.
            WizardDevice[] installationResults = await Task.WhenAll(installationTasks);
            // Null entries are devices stopped by a fatal step. For example, with three devices
            // and one failed user setup, two are returned.
            return installationResults.Where(d => d != default(WizardDevice)).ToImmutableArray();
        }

        private async Task<WizardDevice> ConfigureDeviceAsync(WizardDevice device, DevicePassword password, DiskEncryptionInformation diskEncryptionInformation,  CancellationToken ct)
        {
            using (Log.CreateDisposableContext())
            {
                NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.ConfiguringNetworkSettings, StatusType.Trace);

                Log.Info($"Configuring and switching to HTTPS.");
                // The boolean result is ignored: a failure only reports FailedToConfigureHttps as
                // an Error, and the later steps still run.
                await RunPreOnboardingCallAsync(() => protocolSchemeInstallationService.GenerateCertificateAndSwitchToHttpsAsync(device, ct),
                    device, DeviceInstallationStatus.FailedToConfigureHttps, StatusType.Error);

                if (diskEncryptionInformation != null)
                {
                    Log.Info($"Encrypting disk.");
                    // The failure status depends on the requested action. UseCurrentPassphrase
                    // reports DiskEncryptionUnsupported, and any other action reports
                    // FailedToEncryptDisk; both are fatal.
                    bool success = await RunPreOnboardingCallAsync(() => nvrDiskEncryptionService.EncryptDiskAsync(device, diskEncryptionInformation, ct),
                        device,
                        diskEncryptionInformation.Action == EncryptionAction.UseCurrentPassphrase ? DeviceInstallationStatus.DiskEncryptionUnsupported : DeviceInstallationStatus.FailedToEncryptDisk,
                        StatusType.FatalError);

                    if (!success)
                    {
                        // A null return skips every remaining step, including credential
                        // registration, and removes the device from the result.
                        return null;
                    }

                    // Back to network setup
                    NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.ConfiguringNetworkSettings, StatusType.Trace);
                }

                Log.Info($"Configuring DNS.");
                await RunPreOnboardingCallAsync(() => dnsInstallation.InstallDnsAsync(device, device.ProductType, ct), device,
                    DeviceInstallationStatus.FailedToConfigureDns, StatusType.Error);

                // Devices that are not cameras have no storage information, so use unconfigured instead
                IStorageInformation storageInformation = device is WizardCamera camera ? camera.StorageInformationProvider.Get() : new UnconfiguredStorageInformation();

                Log.Info($"Configuring time settings.");
                await RunPreOnboardingCallAsync(() => timeInstallation.InstallTimeAsync(device, device.ProductType, storageInformation, ct), device,
                    DeviceInstallationStatus.FailedToConfigureTimeSettings, StatusType.Error);

                // The purge runs only when the fwmgr API is available and the current firmware is
                // committed. Its VapixException is caught by the Func<Task> overload and reported
                // as an Error.
                if (await CanPurgePreviousFirmwareAsync(device, ct))
                {
                    Log.Info($"Purging previous firmware.");
                    await RunPreOnboardingCallAsync(() => firmwareManagementClientWrapper.PurgePreviousFirmwareAsync(device, ct),
                        device, DeviceInstallationStatus.FailedToPurgePreviousFirmware);
                }

                Log.Info($"Configuring IPv6.");
                await RunPreOnboardingCallAsync(() => ipv6Installation.EnableIpV6Async(device, device.ProductType, ct), device,
                    DeviceInstallationStatus.FailedToConfigureIpv6, StatusType.Error);

                // The update is skipped when the device already uses the requested password.
                if (ShouldUpdateRootUser(device, password))
                {
                    Log.Info($"Configuring user.");
                    bool success = await RunPreOnboardingCallAsync(() => deviceUserService.UpdateRootUserAsync(device, password, ct),
                        device, DeviceInstallationStatus.FailedToSetUpUser, StatusType.FatalError);

                    if (!success)
                    {
                        return null;
                    }
                }

                // Credentials are registered under the fixed user name whether or not the update
                // ran. The returned copy of the device carries the same credentials.
                var credentials = new NetworkCredential(DefaultCredentials.TelvonexUserName, password.ToString());
                networkCredentialsService.AddOrUpdate(device.SerialNumber, credentials, AuthenticationMode.Digest);

                // This device has finished its steps, but the overall result still waits on
                // WhenAll for the other devices.
                NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.WaitingForOtherDevices, StatusType.Trace);
                return device.With(credentials);
            }
        }

        /// <summary>
        /// The ordinal comparison is case-sensitive, so a stored "Abc" against a requested "abc"
        /// triggers an update.
        /// </summary>
        private static bool ShouldUpdateRootUser(WizardDevice device, DevicePassword password) =>
           !device.Credentials.Password.Equals(password.ToString(), StringComparison.Ordinal);

        /// <summary>
        /// Sends a notification only when the call returns false. Exceptions from the call are not
        /// caught here and pass to the caller.
        /// </summary>
        private async Task<bool> RunPreOnboardingCallAsync(Func<Task<bool>> preOnboardingRequest, Device device, DeviceInstallationStatus deviceInstallationStatus, StatusType statusType = StatusType.Error)
        {
            bool success = await preOnboardingRequest();

            if (!success)
            {
                NotifyInstallationProgressForDevice(device, deviceInstallationStatus, statusType);
            }

            return success;
        }

        /// <summary>
        /// Catches only VapixException and always reports it as an Error. Any other exception
        /// propagates out of ConfigureDeviceAsync.
        /// </summary>
        private async Task RunPreOnboardingCallAsync(Func<Task> preOnboardingRequest, Device device, DeviceInstallationStatus deviceInstallationStatus)
        {
            try
            {
                await preOnboardingRequest();
            }
            catch (VapixException exception)
            {
                Log.Warn($"Pre-onboarding call to {device} failed, error: {exception}");
                NotifyInstallationProgressForDevice(device, deviceInstallationStatus, StatusType.Error);
            }
        }

        /// <summary>
        /// Returns false when the API is unavailable, when the firmware is not committed, or when
        /// either query throws VapixException. In all three cases the purge is skipped.
        /// </summary>
        private async Task<bool> CanPurgePreviousFirmwareAsync(Device device, CancellationToken ct)
        {
            try
            {
                bool isApiAvailable = await apiService.IsApiAvailableAsync(device, "fwmgr", ct);
                if (!isApiAvailable)
                {
                    Log.Debug($"Purging previous firmware: API not available.");
                    return false;
                }

                FirmwareManagementStatus firmwareStatus = await firmwareManagementClientWrapper.GetFirmwareStatusAsync(device, ct);
                Log.Debug($"Purging previous firmware: Is firmware committed: {firmwareStatus.IsCommitted}.");
                return firmwareStatus.IsCommitted;
            }
            catch (VapixException exception)
            {
                Log.Warn($"Unable to check if previous firmware can be purged for {device}. {exception}.");
                return false;
            }
        }

        /// <summary>
        /// Every notification carries the device serial, the status and its severity. The severity
        /// defaults to Trace for progress updates.
        /// </summary>
        private void NotifyInstallationProgressForDevice(Device device, DeviceInstallationStatus status, StatusType statusType = StatusType.Trace)
        {
            mediator.NotifyNewData(new DeviceInstallStatusNotification(device.SerialNumber, status, statusType));
        }
    }
}
