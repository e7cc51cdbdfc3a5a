/*
 * Onboards an immutable list of WizardDevice items in one cancellable call, returning an immutable
 * list of OnboardingResult values.
 */
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.SetupWizard.Onboarding.Private;

namespace CameraCompanion.SetupWizard.Onboarding
{
    interface IOnboardingInstallationService
    {
        Task<IImmutableList<OnboardingResult>> OnboardDevicesAsync(IImmutableList<WizardDevice> devices, CancellationToken ct);
    }
}
