/*
 * Immutable pair of a wizard device, which must not be null, and whether its onboarding succeeded.
 */
using Telvonex.Core.Constants;
using Telvonex.Core.Contracts;

namespace CameraCompanion.SetupWizard.Onboarding.Private
{
    internal sealed class OnboardingResult
    {
        public OnboardingResult(WizardDevice wizardDevice, bool success)
        {
            Parameter.RequiresNotNull(wizardDevice);
            WizardDevice = wizardDevice;
            Success = success;
        }

        public WizardDevice WizardDevice { get; }
        public bool Success { get; }
    }
}
