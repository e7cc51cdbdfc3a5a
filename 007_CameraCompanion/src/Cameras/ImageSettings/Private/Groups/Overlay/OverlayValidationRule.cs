/*
 * Validates overlay text for both WPF bindings and the MVVM validation interface. Both Validate
 * overloads share one check, which leaves the matching message in ErrorMessage.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Overlay
{
    using System.Globalization;
    using System.Windows.Controls;

    using Telvonex.UI.Mvvm.Validation;

    using Properties;
    using ValidationResult = System.Windows.Controls.ValidationResult;

    internal class OverlayValidationRule : ValidationRule, IValidationRule
    {
        private const int MaxAllowedOverLayTextLength = 80;


        public string ErrorMessage { get; private set; }

        public bool Validate(object value)
        {
            return ValidateOverlayText(value);
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (!ValidateOverlayText(value))
            {
                return new ValidationResult(false, ErrorMessage);
            }

            return new ValidationResult(true, null);
        }

        /// <summary>
        /// Checks run in order: blank, too long, then Latin-1. A non-string value becomes null and
        /// fails as blank. With the limit of 80, a text of 81 characters fails. ErrorMessage is set
        /// before the Latin-1 check, so it holds the unsupported-characters text even when
        /// validation passes, and callers should read it only after a false result.
        /// </summary>
        private bool ValidateOverlayText(object value)
        {
            var overlayText = value as string;

            if (string.IsNullOrWhiteSpace(overlayText))
            {
                ErrorMessage = Resources.OverlayValidationRule_ErrorMessage;
                return false;
            }

            if (overlayText.Length > MaxAllowedOverLayTextLength)
            {
                ErrorMessage = Resources.OverlayValidationRule_ToLongTextErrorMessage;
                return false;
            }

            ErrorMessage = Resources.OverlayValidationRule_UnsupportedCharacters;
            return Latin1Verifier.IsLatin1Compatible(overlayText);
        }
    }
}
