/*
 * Validation rule for camera names, used both by WPF bindings and through IValidationRule. A value
 * passes only if it is a string with at least one character that is not whitespace.
 */
using System.Globalization;
using System.Windows.Controls;
using Telvonex.Core.Extensions;
using Telvonex.UI.Mvvm.Validation;
using CameraCompanion.Properties;

namespace CameraCompanion.Common.UI.ValidationRules
{
    internal class CameraNameValidator : ValidationRule, IValidationRule
    {
        public string ErrorMessage => Resources.AddDevice_InvalidName;

        public bool Validate(object value)
        {
            return ValidateCameraName(value);
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            return ValidateCameraName(value)
                ? new ValidationResult(true, null)
                : new ValidationResult(false, Resources.AddDevice_InvalidName);
        }

        /// <summary>
        /// Values that are not strings fail, and so do null, empty strings and strings of only
        /// spaces.
        /// </summary>
        private static bool ValidateCameraName(object value)
        {
            return value is string s && !string.IsNullOrWhiteSpace(s);
        }
    }
}
