/*
 * Validation rule that fails for null, non-string, empty or whitespace-only values, reporting a
 * message from the resources.
 */
using CameraCompanion.Properties;
using Telvonex.UI.Mvvm.Validation;

namespace CameraCompanion.Recordings.Export.DigitalSignature.Private
{
   class EmptyPasswordValidationRule : IValidationRule
    {
      public string ErrorMessage => Resources.EmptyPasswordValidationRule_ErrorMessage;

      public bool Validate(object value)
      {
         return !string.IsNullOrWhiteSpace(value as string);
      }
   }
}
