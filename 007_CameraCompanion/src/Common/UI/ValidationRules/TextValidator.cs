/*
 * Rule whose result comes from ValidateText applied to the value and IllegalChars. It serves both
 * the IValidationRule and the WPF ValidationRule entry points.
 */
using System.Windows.Controls;
using Telvonex.UI.Mvvm.Validation;

namespace CameraCompanion.Common.UI.ValidationRules
{
    using System.Globalization;

    public partial class TextValidator : ValidationRule, IValidationRule
    {
        /// <summary>
        /// Defaults to an empty string rather than null until it is assigned.
        /// </summary>
        public string IllegalChars { get; set; } = string.Empty;

        public string ErrorMessage { get; set; } = string.Empty;

        public bool Validate(object value)
        {
            return ValidateText(value, this.IllegalChars);
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (!ValidateText(value, this.IllegalChars))
            {
                // Only a failure carries ErrorMessage, and success returns a null error content.
                return new ValidationResult(false, this.ErrorMessage);
            }

            return new ValidationResult(true, null);
        }
    }
}
