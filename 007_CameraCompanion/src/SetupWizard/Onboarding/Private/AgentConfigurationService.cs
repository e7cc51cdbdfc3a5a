/*
 * Configures the device's communication agent and then registers the device with NorraRia.
 * ConfigureAsync gets an agent id from the wizard configuration service and passes it to
 * AddDeviceAsync. AddDeviceAsync starts the add-device call and, alongside it, a wait of up to 200
 * seconds for the device resource to report a connection. Both tasks and a linked cancellation
 * source go to RemoteCallTaskHelper.WaitForCompletedAsync. If that fails, the agent is removed
 * unless an external agent host is used, and an OnboardingException is thrown; on success the
 * device info is fetched fresh from the devices client.
 */
using Telvonex.Core.Constants.System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Communication;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.SetupWizard.Onboarding.Private.DeploymentAgent;
using CameraCompanion.Wrappers.Connect.Devices;
using Common;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.Onboarding.Private
{
    internal sealed class AgentConfigurationService : IAgentConfigurationService
    {
        private readonly IWizardAgentConfigurationService wizardAgentConfigurationService;
        private readonly IDevicesClientWrapper devicesClientWrapper;
        private readonly ICommunicationAgentService communicationAgentService;
        private readonly IDeviceAwaiter deviceAwaiter;
        /// <summary>
        /// This is the time limit given to the device awaiter while the add-device call runs.
        /// </summary>
        private readonly TimeSpan waitForAddDeviceTime = TimeSpan.FromSeconds(200d);

        public AgentConfigurationService(IWizardAgentConfigurationService wizardAgentConfigurationService,
            IDevicesClientWrapper devicesClientWrapper,
            ICommunicationAgentService communicationAgentService, IDeviceAwaiter deviceAwaiter)
        {
            this.wizardAgentConfigurationService = wizardAgentConfigurationService;
            this.devicesClientWrapper = devicesClientWrapper;
            this.communicationAgentService = communicationAgentService;
            this.deviceAwaiter = deviceAwaiter;
        }

        public async Task<ServiceResponse<NorraRiaDeviceInfo>> ConfigureAsync(OnboardingDevice onboardingDevice, CancellationToken ct)
        {
            Parameter.RequiresNotNull(onboardingDevice);

            string communicationAgentId =
                await wizardAgentConfigurationService.ConfigureApplicationAsync(onboardingDevice, ct);

            // The agent id from configuration is needed by the add call and by cleanup if the add
            // fails.
            return await AddDeviceAsync(onboardingDevice, communicationAgentId, ct);
        }

        private async Task<ServiceResponse<NorraRiaDeviceInfo>> AddDeviceAsync(OnboardingDevice onboardingDevice,
            string communicationAgentId, CancellationToken ct)
        {
            SerialNumber serialNumber = onboardingDevice.SerialNumber;
            Log.Info($"Adding device {serialNumber} to NorraRia.");

            string onboardingAddress = await wizardAgentConfigurationService.TryGetOnboardingAddressAsync(onboardingDevice, ct);

            // Linked to ct, so outside cancellation also stops the connection wait. Its own source
            // is handed to the helper together with the wait task, and it is disposed when the
            // method ends.
            using var waitForDeviceCts = CancellationTokenSource.CreateLinkedTokenSource(ct);
            Task<ServiceResponse<ConnectionStatus>> waitForDevice =
                WaitForDeviceConnectableAsync(serialNumber, waitForDeviceCts.Token);

            ServiceResponse<NorraRiaDeviceInfo> result = await RemoteCallTaskHelper
                .WaitForCompletedAsync(devicesClientWrapper.AddDeviceAsync(
                    serialNumber, onboardingDevice.Name, onboardingAddress, onboardingDevice.Credentials,
                    communicationAgentId, ct), waitForDevice, waitForDeviceCts);

            // LogAndThrowError always throws, so the success log and the device lookup below run
            // only when a result was obtained.
            if (!result.TryGetResult(out var addDeviceResult))
            {
                // Cleanup runs before the exception, so an agent created for this attempt is not
                // left behind.
                await CleanUpIfNeededAsync(onboardingDevice, communicationAgentId);

                LogAndThrowError(serialNumber, communicationAgentId);
            }

            Log.Info($"Successfully added device {serialNumber} using " +
                     $"agent {communicationAgentId} to NorraRia. " +
                     $"Connection status: {addDeviceResult}.");

            // The caller receives a fresh device lookup, not the add call's result.
            return await devicesClientWrapper.GetDeviceAsync(serialNumber, ct);
        }

        private async Task CleanUpIfNeededAsync(OnboardingDevice onboardingDevice, string communicationAgentId)
        {
            //Don't remove the agent if external agent host is used.
            if (onboardingDevice.TryGetExternalAgentHost(out SerialNumber _))
            {
                Log.Info($"External agent host in use, agent {communicationAgentId} will be kept.");
                return;
            }

            // CancellationToken.None lets cleanup run even when ct is what ended the add. A failed
            // removal is only logged, so the add-failure exception below is still the one raised.
            if (!await communicationAgentService.RemoveAgentAsync(communicationAgentId, CancellationToken.None))
            {
                Log.Info($"Cleanup of communication agent {communicationAgentId} failed.");
            }
        }

        private static void LogAndThrowError(SerialNumber serialNumber, string communicationAgentId)
        {
            // Invariant culture keeps the message formatting independent of the machine's locale.
            string errorMessage = string.Format(CultureInfo.InvariantCulture,
                "Failed to add device {0} to NorraRia, agent: {1}",
                serialNumber, communicationAgentId);

            Log.Warn(errorMessage);
            throw new OnboardingException(errorMessage);
        }

        private async Task<ServiceResponse<ConnectionStatus>> WaitForDeviceConnectableAsync(
            SerialNumber serialNumber, CancellationToken ct)
        {
            ConnectionStatus status =
                await deviceAwaiter.WaitForDeviceResourceConnectedAsync(serialNumber, waitForAddDeviceTime, ct);

            // Any status other than Ok, including a timeout, becomes a failed response.
            if (status != ConnectionStatus.Ok)
            {
                return ServiceResponse<ConnectionStatus>.FailedResponse; //Failed in time
            }

            // Only an Ok status reaches this point, so a successful response always carries Ok.
            return new ServiceResponse<ConnectionStatus>(status);
        }
    }
}
