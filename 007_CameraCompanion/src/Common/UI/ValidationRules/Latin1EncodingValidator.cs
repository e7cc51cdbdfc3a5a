/*
 * Checks that a text value is non-empty and Latin-1 compatible, both for WPF binding and through
 * IValidationRule. Each check sets ErrorMessage, so the message describes the latest call.
 */
using System.Globalization;
using System.Windows.Controls;
using Telvonex.UI.Mvvm.Validation;
using CameraCompanion.Cameras.ImageSettings.Private.Groups.Overlay;
using CameraCompanion.Properties;

namespace CameraCompanion.Common.UI.ValidationRules
{
    /// <summary>
    /// Validator for text value. [0-255] Codings.
    /// </summary>
    public class Latin1EncodingValidator : ValidationRule, IValidationRule
    {

        /// <summary>
        /// This is null until the first validation.
        /// </summary>
        public string ErrorMessage{ get; private set; } = null!;

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (!ValidateText(value))
            {
                return new ValidationResult(false, ErrorMessage);
            }

            return new ValidationResult(true, null);
        }

        public bool Validate(object value)
        {
            return ValidateText(value);
        }

        private bool ValidateText(object value)
        {
            var text = value as string;

            // A null value, a non-string value and an empty string all fail with the empty-text
            // message.
            if (string.IsNullOrEmpty(text))
            {
                ErrorMessage = Resources.OverlayValidationRule_ErrorMessage;
                return false;
            }

            // This message is set before the check, so it stays in place even when the text
            // passes.
            ErrorMessage = Resources.OverlayValidationRule_UnsupportedCharacters;

            return Latin1Verifier.IsLatin1Compatible(text!);
        }
    }
}
