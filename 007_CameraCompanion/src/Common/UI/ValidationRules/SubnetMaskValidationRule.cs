using System.Globalization;
using System.Windows.Controls;
using Common.NetUtilities;

namespace CameraCompanion.Common.UI.ValidationRules
{
    /// <summary>
    /// The ValidationRule for SubnetMask. This handles checking 
    /// whether the input is in the form of 0.0.0.0 ~ 255.255.255.255
    /// </summary>
    public class SubnetMaskValidationRule : ValidationRule
    {
        /// <summary>
        /// Validates the given subnet mask
        /// </summary>
        /// <param name="value">SubnetMask string to validate</param>
        /// <param name="cultureInfo">current culture</param>
        /// <returns>ValidationResult containing result bool and error message</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // An empty mask is never accepted; there is no IsEmptyAllowed switch as in
            // IPAddressValidationRule.
            if (value is null)
            {
                return new ValidationResult(false, CameraCompanion.Properties.Resources.EnterValidSubnetMask);
            }

            // Non-string values become null and fail through the empty check.
            var ipAddressString = value as string;
            if (string.IsNullOrEmpty(ipAddressString))
            {
                return new ValidationResult(false, CameraCompanion.Properties.Resources.EnterValidSubnetMask);
            }

            // Every failure path returns the same EnterValidSubnetMask message.
            if (!IPAddressValidator.IsValidSubnetMask(ipAddressString))
            {
                return new ValidationResult(false, CameraCompanion.Properties.Resources.EnterValidSubnetMask);
            }

            return ValidationResult.ValidResult;
        }
    }
}
