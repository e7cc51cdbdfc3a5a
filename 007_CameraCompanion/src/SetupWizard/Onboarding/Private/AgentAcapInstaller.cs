/*
 * Installs the deployment agent application on a device. InstallAsync first checks the device's
 * installed applications and uninstalls any copy of the agent already there. It then uploads the
 * package file found for the device's serial number, waits a delay that depends on the product
 * type, and starts the application. Install and start failures are logged, sent to telemetry and
 * thrown as OnboardingException. UninstallAsync is also public, but it reports failure as false
 * instead of throwing.
 */
using Telvonex.Core.Constants.Wrappers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix.Applications;
using CameraCompanion.Common.Delay;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Applications.Acaps;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.SetupWizard.Onboarding.Private.DeploymentAgent;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.Onboarding.Private
{
    internal sealed class AgentAcapInstaller : IAgentAcapInstaller
    {
        /// <summary>
        /// The agent is found by this name in the installed-applications list, and the same name is
        /// passed to uninstall and start. The package file is located separately, by serial number.
        /// </summary>
        private const string AcapName = "NorraRiaDeploymentAgentAcap";

        private readonly IAcapService acapService;
        private readonly IDelayService delayService;
        private readonly IAgentAcapFileService agentAcapFileService;

        /// <summary>
        /// This is the wait between upload and start: 10 seconds by default, or the 3 seconds below
        /// when the product type is PritaRo.
        /// </summary>
        private readonly TimeSpan startDelay = TimeSpan.FromSeconds(10d);
        private readonly TimeSpan startDelayNvr = TimeSpan.FromSeconds(3d);

        public AgentAcapInstaller(IAcapService acapService, IDelayService delayService,
            IAgentAcapFileService agentAcapFileService)
        {
            this.acapService = acapService;
            this.delayService = delayService;
            this.agentAcapFileService = agentAcapFileService;
        }

        /// <summary>
        /// Installs the acap and starts it
        /// </summary>
        public async Task InstallAsync(Device device, ProductType productType,
            CancellationToken ct)
        {
            // Only the device is checked; productType is not validated, and any value other than
            // PritaRo gets the default delay.
            Parameter.RequiresNotNull(device);

            Log.Info("Starting NorraRia Deployment agent installation.");

            // Check if it's already installed. If true - uninstalls it.
            if (await IsAlreadyInstalledAsync(device, ct))
            {
                // If the existing copy cannot be removed, installation stops here with an
                // exception, before anything is uploaded.
                if (!await UninstallAsync(device, ct))
                    throw new OnboardingException("Failed to uninstall acap first.");
            }

            // For example, a PritaRo product waits 3 seconds before the start call, and every
            // other product type waits 10 seconds.
            TimeSpan delay = (productType == ProductType.PritaRo) ? startDelayNvr : startDelay;

            await InstallApplicationAsync(device, ct);
            // The wait takes ct, so a cancellation during the delay ends the install before the
            // start call is made.
            await delayService.WaitAsync(delay, ct);

            await StartApplicationAsync(device, ct);
        }


        /// <summary>
        /// Uninstalls the acap
        /// </summary>
        public async Task<bool> UninstallAsync(Device device, CancellationToken ct)
        {
            Log.Info("Removing NorraRia Deployment agent.");

            // Usage telemetry is sent before the attempt, so it is recorded even when the
            // uninstall then fails.
            TelemetryHelper.SendUninstallDeploymentAgentUsageTelemetry(device.SerialNumber);

            var uninstallStatus = await acapService.UninstallAcapAsync(device, AcapName, ct);
            // Any status other than Success counts as failure. The status goes to telemetry and
            // false is returned, so InstallAsync and RevertOnboardingAsync each decide how to
            // react.
            if (uninstallStatus != AcapStatus.Success)
            {
                var errorMessage = $"Failed to uninstall acap {AcapName} from device {device}.";

                Log.Warn(errorMessage);
                TelemetryHelper.SendUninstallDeploymentAgentErrorTelemetry(device.SerialNumber, errorMessage,
                    uninstallStatus);

                return false;
            }

            Log.Info($"Acap {AcapName} was successfully removed from device {device}.");
            return true;
        }


        private async Task InstallApplicationAsync(Device device, CancellationToken ct)
        {
            // Without a package path for this serial number nothing is uploaded; the failure is
            // reported to telemetry and thrown.
            if (!agentAcapFileService.TryGetAgentFilePath(device.SerialNumber, out string acapFilePath))
            {
                var exceptionMessage = $"Unable to find path to agent acap for {device}.";

                TelemetryHelper.SendInstallDeploymentAgentErrorTelemetry(device.SerialNumber, exceptionMessage);

                throw LogAndCreateException(exceptionMessage);
            }

            Log.Info($"Starting upload of NorraRia Deployment agent to device {device}.");

            // Install the agent
            if (!await acapService.UploadAcapFromFileAsync(device, acapFilePath, ct))
            {
                var errorMessage = $"Failed to upload acap {AcapName} to device {device}.";

                TelemetryHelper.SendInstallDeploymentAgentErrorTelemetry(device.SerialNumber, errorMessage);

                throw LogAndCreateException(errorMessage);
            }

            Log.Info($"Acap {AcapName} was successfully installed on device {device}.");
        }

        private async Task StartApplicationAsync(Device device, CancellationToken ct)
        {
            Log.Info($"Starting NorraRia Deployment agent on device {device}.");

            TelemetryHelper.SendStartDeploymentAgentUsageTelemetry(device.SerialNumber);

            // Start the application
            AcapStatus acapStatus = await acapService.StartAcapAsync(device, AcapName, ct);

            // ApplicationAlreadyRunning counts as success, so starting an agent that is already
            // running does not fail the install.
            if (acapStatus == AcapStatus.Success ||
                acapStatus == AcapStatus.ApplicationAlreadyRunning)
            {
                Log.Info($"Acap {AcapName} was successfully started on device {device}.");
                return;
            }

            // Every other status ends up in the message, the telemetry and the thrown exception.
            var message = $"Failed to start acap {AcapName} on device {device}. Status: {acapStatus}";

            // Tracks actions that failed during start action
            TelemetryHelper.SendStartDeploymentAgentErrorTelemetry(device.SerialNumber, message);

            throw LogAndCreateException(message);
        }

        /// <summary>
        /// Check if the agent acap is already installed
        /// </summary>
        private async Task<bool> IsAlreadyInstalledAsync(Device device, CancellationToken ct)
        {
            var apps = await acapService.GetInstalledApplicationsAsync(device, ct);
            // The match is an exact ordinal string comparison of names; an empty list yields
            // false.
            return apps.Any(app => app.Name == AcapName);
        }

        /// <summary>
        /// Returns the exception rather than throwing it, so callers write throw
        /// LogAndCreateException(...) and the compiler sees that the branch ends.
        /// </summary>
        private static OnboardingException LogAndCreateException(string errorMessage)
        {
            Log.Warn(errorMessage);
            return new OnboardingException(errorMessage);
        }
    }
}
