/*
 * WPF rule that accepts integers in the inclusive range MinValue to MaxValue. It reports the same
 * formatted message for every failure.
 */
using System.Globalization;
using System.Windows.Controls;

namespace CameraCompanion.Common.UI.ValidationRules
{
    using Properties;

    internal class RangeValidator : ValidationRule
    {
        public int MinValue { get; set; }

        public int MaxValue { get; set; }

        public string ErrorMessage => Resources.RangeValidation_ErrorMessage.FormatUI(this.MinValue, this.MaxValue);

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The value's text is parsed with int.TryParse, so null, text that is not a number,
            // and numbers beyond int range all fail. For example, with bounds 1 to 10, "10" passes
            // while "11" and "abc" fail.
            if (value == null || !int.TryParse(value.ToString(), out int i))
            {
                return new ValidationResult(false, this.ErrorMessage);
            }

            if (i < this.MinValue || i > this.MaxValue)
            {
                return new ValidationResult(false, this.ErrorMessage);
            }

            return new ValidationResult(true, null);
        }
    }
}
