/*
 * Backs one device's row on the passphrase step. The constructor turns the incoming encryption
 * action into fixed flags, and IsLocked is true when the disk already has a passphrase. The user
 * may then choose to format instead or type the current passphrase. ToDiskEncryptionInformation
 * turns that choice back into a DiskEncryptionInformation, and OnValidate blocks a locked row that
 * is kept but has no passphrase.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.Common.UI.ValidationRules;
using CameraCompanion.Properties;
using CameraCompanion.SetupWizard.Passphrase.Private.ViewModels.Parameters;
using CameraCompanion.SetupWizard.Service;
using Common;

namespace CameraCompanion.SetupWizard.Passphrase.Private.ViewModels
{
    internal sealed class PassphraseItemViewModel : ViewModelBase
    {
        private readonly bool isUnsupported;
        private readonly bool noActionNeeded;
        private readonly bool hasError;

        private bool hasTypedPassphrase;

        public PassphraseItemViewModel(PassphraseItemViewModelParameters parameters)
        {
            Parameter.RequiresNotNull(parameters);

            isUnsupported = parameters.Action == EncryptionAction.NotSupported;
            noActionNeeded = parameters.Action == EncryptionAction.NoAction;
            hasError = parameters.Action == EncryptionAction.Error;

            Device = parameters.Device;
            IsLocked = parameters.Action == EncryptionAction.UseCurrentPassphrase;
            ShouldFormat = false;
            Passphrase = string.Empty;
            // The assignment above goes through the Passphrase setter, which sets this flag to
            // true. It must be reset after that assignment, or an untouched row would show the
            // empty-passphrase error at once.
            hasTypedPassphrase = false;

            // The empty-passphrase rule applies only to a locked, unformatted row after the user
            // has typed something.
            RegisterValidators(() => Passphrase, () => !ShouldFormat && IsLocked && hasTypedPassphrase,
                new CredentialStringValidationRule(Resources.PasswordView_EmptyPasswordMessage));
        }

        public WizardNvr Device { get; }
        public bool ShouldFormat
        {
            get => Get<bool>();
            set
            {
                Set(value);
            }
        }

        public bool IsLocked { get; }

        public string Passphrase
        {
            get => Get<string>();
            set
            {
                // Any assignment counts as typing, including one that leaves the text empty.
                hasTypedPassphrase = true;
                Set(value);
            }
        }

        /// <summary>
        /// The checks run in a fixed order, so NotSupported, NoAction and Error win over any user
        /// choice. For example, a locked row with ShouldFormat true skips the current-passphrase
        /// branch and returns the new passphrase given by the caller.
        /// </summary>
        public DiskEncryptionInformation ToDiskEncryptionInformation(string newPassphrase)
        {
            if (isUnsupported) return DiskEncryptionInformation.CreateNotSupported();
            if (noActionNeeded) return DiskEncryptionInformation.CreateNoAction();
            if (hasError) return DiskEncryptionInformation.CreateError();
            if (ShouldFormat == false && IsLocked) return DiskEncryptionInformation.CreateWithCurrentPassphrase(Passphrase);

            return DiskEncryptionInformation.CreateWithNewPassphrase(newPassphrase);
        }

        protected override bool OnValidate()
        {
            // In effect, only a locked row that is not being formatted and has an empty or null
            // passphrase fails.
            return ShouldFormat
                || IsLocked == false
                || ShouldFormat == false
                   && IsLocked
                   && string.IsNullOrEmpty(Passphrase) == false;
        }
    }
}
