/*
 * Dialog view model holding the signing password and its confirmation. Each is validated by a rule
 * registered together with the sign-with-password flag. Turning the flag off stashes both values
 * and blanks them, and turning it back on restores any stashed value that is not blank. Every
 * password change notifies all properties, so the confirmation check re-runs against the new
 * password.
 */
using Common.Help;
using Telvonex.UI.Mvvm.Validation;
using System.Linq.Expressions;

namespace CameraCompanion.Recordings.Export.DigitalSignature.Private
{
   class DigitalSignatureDialogViewModel : HelpEnabledDialogViewModelBase, IDigitalSignatureDialogViewModel
   {
      public DigitalSignatureDialogViewModel(IHelpService helpService)
         : base(HelpId.DigitalSignature, helpService)
      {
         // In the constructor both stashes are still null, so selecting the option here restores
         // nothing.
         IsSignWithPasswordSelected = true;

         RegisterValidators();
      }

      public string Password
      {
         get => Get<string>();
         set
         {
            Set(value);
            NotifyAllPropertiesChanged();
         }
      }

      public string ConfirmPassword
      {
         get => Get<string>();
         set
         {
            Set(value);
            NotifyAllPropertiesChanged();
         }
      }

      private string oldPassword;
      private string oldConfirmPassword;

      public bool IsSignWithPasswordSelected
      {
         get => Get<bool>();
         set
         {
            Set(value);

            if (!value)
            {
               // The values are kept so that switching back to password signing brings them back
               // instead of forcing the user to retype them.
               oldPassword = Password;
               oldConfirmPassword = ConfirmPassword;
               Password = string.Empty;
               ConfirmPassword = string.Empty;
               return;
            }
            
            // A blank stash leaves the current value untouched rather than overwriting it with an
            // empty string.
            if (!string.IsNullOrWhiteSpace(oldPassword))
            {
               Password = oldPassword;
            }
            if (!string.IsNullOrWhiteSpace(oldConfirmPassword))
            {
               ConfirmPassword = oldConfirmPassword;
            }
         }
      }

      private void RegisterValidators()
      {
         RegisterValidators(() => Password, () => IsSignWithPasswordSelected, new EmptyPasswordValidationRule());
         // The confirmation rule reads Password through a lambda, so it always compares against
         // the latest password.
         RegisterValidators(() => ConfirmPassword, () => IsSignWithPasswordSelected, new ConfirmPasswordValidationRule(() => Password));
      }
   }
}
