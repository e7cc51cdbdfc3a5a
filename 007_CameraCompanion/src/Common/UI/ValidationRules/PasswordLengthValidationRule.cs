/*
 * Accepts only a string of at most 64 characters; an empty string passes, while null and other
 * types fail.
 */
using Telvonex.UI.Mvvm.Validation;

namespace CameraCompanion.Common.UI.ValidationRules
{
    internal class PasswordLengthValidationRule : IValidationRule
    {
        private const int MaxLength = 64;

        public PasswordLengthValidationRule(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }

        public bool Validate(object value)
        {
            return value is string && ((string)value!).Length <= MaxLength;
        }
    }
}
