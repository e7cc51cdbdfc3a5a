/*
 * Cancellable agent configuration for an OnboardingDevice that returns a ServiceResponse carrying
 * NorraRiaDeviceInfo.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.Common.Service;

namespace CameraCompanion.SetupWizard.Onboarding.Private
{
    interface IAgentConfigurationService
    {
        Task<ServiceResponse<NorraRiaDeviceInfo>> ConfigureAsync(OnboardingDevice onboardingDevice, CancellationToken ct);
    }
}
