/*
 * Pairs an NVR device, which must not be null, with the encryption action chosen for it. The pair
 * is the constructor input for one passphrase item view model.
 */
using Telvonex.Core.Contracts;

namespace CameraCompanion.SetupWizard.Passphrase.Private.ViewModels.Parameters
{
    internal sealed class PassphraseItemViewModelParameters
    {
        public PassphraseItemViewModelParameters(WizardNvr device, EncryptionAction action)
        {
            Parameter.RequiresNotNull(device);

            Device = device;
            Action = action;
        }

        public WizardNvr Device { get; }

        public EncryptionAction Action { get; }
    }
}
