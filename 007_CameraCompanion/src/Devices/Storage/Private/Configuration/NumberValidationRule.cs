/*
 * Accepts a value only when its text form parses as an integer within an inclusive range, and
 * builds a localized error message from the two bounds.
 */
namespace CameraCompanion.Devices.Storage.Private.Configuration
{
    using System.Globalization;

    using Telvonex.UI.Mvvm.Validation;

    using static CameraCompanion.Properties.Resources;

    internal class NumberValidationRule : IValidationRule
    {
        private readonly int minValue;
        private readonly int maxValue;

        public NumberValidationRule(int minValue, int maxValue)
        {
            this.minValue = minValue;
            this.maxValue = maxValue;
        }

        public string ErrorMessage => string.Format(CultureInfo.CurrentCulture, NumberValidationRule_ErrorMessage, this.minValue, this.maxValue);

        public bool Validate(object value)
        {
            // Null fails, and both bounds are inclusive: with 1 and 30, "30" passes while "31" or
            // "2.5" fail.
            return value != null && int.TryParse(value.ToString(), out int number) && number >= this.minValue && number <= this.maxValue;
        }
    }
}
