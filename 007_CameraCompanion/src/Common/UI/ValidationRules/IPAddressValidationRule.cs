using System.Globalization;
using System.Windows.Controls;
using Common.NetUtilities;

namespace CameraCompanion.Common.UI.ValidationRules
{
    /// <summary>
    /// The ValidationRule for IPAddress. This handles checking 
    /// whether the input is in the form of 0.0.0.0 ~ 255.255.255.255
    /// </summary>
    public class IPAddressValidationRule : ValidationRule
    {
        /// <summary>
        /// Gets or sets whether the value is allowed to be empty.
        /// </summary>
        public bool IsEmptyAllowed
        {
            get; set;
        }

        /// <summary>
        /// Validates the given ip address
        /// </summary>
        /// <param name="value">Ip address string to validate</param>
        /// <param name="cultureInfo">current culture</param>
        /// <returns>ValidationResult containing result bool and error message</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Null always fails, even when IsEmptyAllowed is true.
            if (value is null)
            {
                return new ValidationResult(false, CameraCompanion.Properties.Resources.EnterValidIPAddress);
            }

            // A non-string value becomes null here and is treated like empty text, so it passes
            // when IsEmptyAllowed is true.
            var ipAddressString = value as string;
            if (string.IsNullOrEmpty(ipAddressString))
            {
                return IsEmptyAllowed
                    ? ValidationResult.ValidResult
                    : new ValidationResult(false, CameraCompanion.Properties.Resources.EnterValidIPAddress);
            }

            // The address format is decided entirely by IPAddressValidator. Every failure shares
            // one message.
            if (!IPAddressValidator.IsValidIPAddress(ipAddressString))
            {
                return new ValidationResult(false, CameraCompanion.Properties.Resources.EnterValidIPAddress);
            }

            return ValidationResult.ValidResult;
        }
    }
}
