/*
 * Validation rule that passes only when the checked value equals the password returned by a
 * delegate, compared ordinally. The error text defaults to a resource string unless the second
 * constructor supplies one.
 */
using System;
using CameraCompanion.Properties;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm.Validation;

namespace CameraCompanion.Recordings.Export.DigitalSignature.Private
{
   class ConfirmPasswordValidationRule : IValidationRule
   {
      private readonly Func<string> expectedPassword;

      public ConfirmPasswordValidationRule(Func<string> expectedPassword)
         : this(expectedPassword, Resources.PasswordValidationRule_ConfirmError)
      {
      }

      public ConfirmPasswordValidationRule(Func<string> expectedPassword, string errorMessage)
      {
         Parameter.RequiresNotNull(expectedPassword);
         Parameter.RequiresNotNull(errorMessage);
         this.expectedPassword = expectedPassword;
         ErrorMessage = errorMessage;
      }

      public string ErrorMessage { get; }

      public bool Validate(object value)
      {
         // The delegate is called on every validation, so the comparison uses the current password
         // rather than one captured at construction. A non-string value becomes null and matches
         // only a null expected password.
         return string.Equals(value as string, expectedPassword(), StringComparison.Ordinal);
      }
   }
}
