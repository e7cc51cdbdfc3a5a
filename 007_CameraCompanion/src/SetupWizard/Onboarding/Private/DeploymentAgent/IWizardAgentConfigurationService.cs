/*
 * Agent configuration for an OnboardingDevice; both cancellable calls yield strings, and the Try
 * form fetches the onboarding address.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.Onboarding.Private.DeploymentAgent
{
    interface IWizardAgentConfigurationService
    {
        Task<string> ConfigureApplicationAsync(OnboardingDevice onboardingDevice, CancellationToken ct);
        Task<string> TryGetOnboardingAddressAsync(OnboardingDevice device, CancellationToken ct);
    }
}
