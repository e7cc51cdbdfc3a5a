/*
 * Onboards one device in two stages and reports progress through mediator notifications. First the
 * agent is installed through the retry service, with a count of 3 and a 5-second gap; this is
 * skipped when the device has an external agent host. Then AgentConfigurationService configures
 * the agent and adds the device. Failures send a fatal status notification and are thrown as
 * OnboardingException. Reverting uninstalls the agent and then removes the device from NorraRia.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.Common.Retries;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices;
using CameraCompanion.SetupWizard.Finish;
using CameraCompanion.Wrappers.Connect.Devices;
using Common;
using Common.Mediating;
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Vapix;

namespace CameraCompanion.SetupWizard.Onboarding.Private
{
    [SingleInstance]
    internal sealed class OnboardingService : IOnboardingService
    {
        private const int MaxNumberOfOnboardingRetries = 3;

        private readonly IAgentAcapInstaller agentAcapInstaller;
        private readonly IAgentConfigurationService agentConfigurationService;
        private readonly IDeviceService deviceService;
        private readonly IDevicesClientWrapper devicesClientWrapper;
        private readonly IRetryService retryService;
        private readonly IMediator mediator;

        private readonly TimeSpan timesBetweenOnboardingRetries = TimeSpan.FromSeconds(5d);

        public OnboardingService(IAgentAcapInstaller agentAcapInstaller,
            IAgentConfigurationService agentConfigurationService, IDeviceService deviceService,
            IDevicesClientWrapper devicesClientWrapper, IRetryService retryService, IMediator mediator)
        {
            this.agentAcapInstaller = agentAcapInstaller;
            this.agentConfigurationService = agentConfigurationService;
            this.deviceService = deviceService;
            this.devicesClientWrapper = devicesClientWrapper;
            this.retryService = retryService;
            this.mediator = mediator;
        }

        public async Task<NorraRiaDeviceInfo> OnboardDeviceAsync(OnboardingDevice onboardingDevice, CancellationToken ct)
        {
            Parameter.RequiresNotNull(onboardingDevice);

            // The first progress notification is sent before any work starts.
            NotifyInstallationProgressForDevice(onboardingDevice, DeviceInstallationStatus.InstallingAgentAcap);

            try
            {
                // Only VapixException is caught here. Any other exception from installation,
                // including the installer's own OnboardingException, propagates without a failure
                // notification.
                await retryService.RetryAsync(() => InstallAgentAsync(onboardingDevice, ct),
                    MaxNumberOfOnboardingRetries, timesBetweenOnboardingRetries, ct);
            }
            catch (VapixException e)
            {
                NotifyInstallationProgressForDevice(onboardingDevice, DeviceInstallationStatus.FailedToInstallAgentAcap,
                    StatusType.FatalError);
                // The VapixException is passed as the inner exception, so the
                // OnboardingException's VapixException property carries it.
                throw new OnboardingException($"Failed to install agent {onboardingDevice.SerialNumber}", e);
            }

            NotifyInstallationProgressForDevice(onboardingDevice, DeviceInstallationStatus.ConfiguringAgent);

            try
            {
                var response = await agentConfigurationService.ConfigureAsync(onboardingDevice, ct);
                // A failed response is thrown inside the try, so the OnboardingException catch
                // below sends FailedToConfigureAgent with this message and then rethrows.
                if (!response.TryGetResult(out NorraRiaDeviceInfo deviceInfo))
                {
                    throw new OnboardingException($"Failed to configure agent {onboardingDevice.SerialNumber}");
                }

                return deviceInfo;
            }
            catch (GatewayTimeoutException)
            {
                // This exception is thrown from a catch clause, so the sibling OnboardingException
                // catch does not handle it and only the GatewayTimeout status is sent.
                NotifyInstallationProgressForDevice(onboardingDevice, DeviceInstallationStatus.GatewayTimeout, StatusType.FatalError);
                throw new OnboardingException($"Failed to configure agent {onboardingDevice.SerialNumber}");
            }
            catch (OnboardingException e)
            {
                NotifyInstallationProgressForDevice(onboardingDevice,
                    DeviceInstallationStatus.FailedToConfigureAgent, StatusType.FatalError, e.Message);
                // throw; rethrows the same exception and keeps its stack trace.
                throw;
            }
        }

        public async Task<bool> RevertOnboardingAsync(Devices.Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            // Only devices known to the device service are reverted; otherwise nothing is changed
            // on the device and false is returned.
            if (!deviceService.TryGetDevice(device.SerialNumber, out _))
            {
                Log.Warn("The specified device is not onboarded.");
                return false;
            }

            // The && short-circuits: if the uninstall fails, the device stays registered in
            // NorraRia and false is returned.
            return await agentAcapInstaller.UninstallAsync(device, ct) &&
                await RemoveDeviceFromConnectAsync(device.SerialNumber, ct);
        }

        public async Task<bool> RemoveDeviceFromConnectAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            Log.Info($"Removing device {serialNumber} from NorraRia.");

            // A failed removal is logged and reported as false rather than thrown.
            if (!await devicesClientWrapper.RemoveDeviceAsync(serialNumber, ct))
            {
                Log.Warn($"Failed to remove device {serialNumber} from NorraRia.");
                return false;
            }

            Log.Info($"Successfully removed device {serialNumber} from NorraRia.");

            return true;
        }

        private async Task InstallAgentAsync(OnboardingDevice onboardingDevice, CancellationToken ct)
        {
            // With an external agent host, nothing is installed on this device itself.
            if (onboardingDevice.TryGetExternalAgentHost(out var _))
            {
                Log.Debug($"Skipping agent install on {onboardingDevice} because external host.");
            }
            else
            {
                await agentAcapInstaller.InstallAsync(onboardingDevice, onboardingDevice.ProductType, ct);
            }
        }

        /// <summary>
        /// Progress updates use the defaults Trace and no reason; failure paths pass FatalError,
        /// and a reason when they have one.
        /// </summary>
        private void NotifyInstallationProgressForDevice(Devices.Device device, DeviceInstallationStatus status,
            StatusType statusType = StatusType.Trace, string reason = null)
        {
            mediator.NotifyNewData(new DeviceInstallStatusNotification(device.SerialNumber, status,
                statusType, reason: reason));
        }
    }
}
