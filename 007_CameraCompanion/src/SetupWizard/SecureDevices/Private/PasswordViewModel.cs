/*
 * Holds the device password and its confirmation for the secure-devices page. Every rule is held
 * back until a password has been typed, so the empty start shows no errors. Each password
 * assignment also calls the injected check and stores its answer in PasswordAlreadyUsed.
 * PasswordStrength is stored only as it is assigned from outside.
 */
using Telvonex.UI.Controls.Passwords;
using Telvonex.UI.Mvvm;
using CameraCompanion.Common.UI.ValidationRules;
using CameraCompanion.Properties;
using System;

namespace CameraCompanion.SetupWizard.SecureDevices.Private
{
    internal class PasswordViewModel : ViewModelBase, IPasswordViewModel
    {
        private readonly Func<string, bool> checkIfPasswordIsAlreadyUsed;

        public PasswordViewModel(Func<string, bool> checkIfPasswordIsAlreadyUsed)
        {
            this.checkIfPasswordIsAlreadyUsed = checkIfPasswordIsAlreadyUsed;

            HasTypedPassword = false;

            // All three rules share the HasTypedPassword gate, so the confirmation is judged only
            // once the main password has been typed.
            RegisterValidators(() => Password, () => HasTypedPassword,
                new CredentialStringValidationRule(Resources.PasswordView_EmptyPasswordMessage));

            RegisterValidators(() => Password, () => HasTypedPassword,
                new PasswordLengthValidationRule(Resources.PasswordView_TooLongPassword));

            // Password is read through a lambda, so the confirmation is compared with its current
            // value at the time it is validated.
            RegisterValidators(() => ConfirmPassword, () => HasTypedPassword,
                    new EqualStringValidationRule(() => Password, Resources.PasswordView_InvalidPassword));
        }

        public string Password
        {
            get => Get<string>();
            set
            {
                Set(value);
                HasTypedPassword = true;
                // This runs on every assignment, including the empty string that Reset sets, so
                // the check must accept an empty password.
                PasswordAlreadyUsed = checkIfPasswordIsAlreadyUsed.Invoke(value);
            }
        }
        public string ConfirmPassword
        {
            get => Get<string>();
            set
            {
                Set(value);
            }
        }

        public bool HasTypedPassword
        {
            get => Get<bool>();
            set
            {
                Set(value);
            }
        }

        public PasswordStrength PasswordStrength
        {
            get => Get<PasswordStrength>();
            set => Set(value);
        }

        public bool PasswordAlreadyUsed
        {
            get => Get<bool>();
            set => Set(value);
        }

        public void Reset()
        {
            Password = string.Empty;
            ConfirmPassword = string.Empty;
            // Assigning Password above set HasTypedPassword to true, so it has to be cleared last
            // to hide the errors again.
            HasTypedPassword = false;
        }

        public bool ValidatePassword()
        {
            // Makes the protected Validate callable from the page view model.
            return Validate();
        }
    }
}
