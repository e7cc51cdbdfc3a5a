using System;
using System.Globalization;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>
    /// A One Way bool converter which uses enum flag masking to determine true/false.
    /// </summary>
    /// <remarks>
    /// Binding in the XAML can only ever pass a string parameter, which makes it almost impossible to do binding
    /// against something as convenient as flag values on an enum, so we use this to do the masking on the bound int value.
    /// Note that whilst this class expects an enum value for binding, it will also work against an int, so you can use the enum
    /// but bind against the int equivalent.
    /// </remarks>
    internal class FlagsToBoolConverter : OneWayValueConverter
    {
        /// <summary>Converts an enum flag value into a bool using Enum.HasFlags.</summary>
        /// <param name="value">The target value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The conversion parameter.</param>
        /// <param name="culture">The explicit culture.</param>
        /// <returns>The source value.</returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both operands must be enums. A bound int or a string parameter fails this test and
            // returns DoNothing.
            if ((value is Enum enumValue) &&
                (parameter is Enum flagValue))
            {
                // HasFlag throws if the two enums are of different types. It is true when every
                // bit of flagValue is set, so a flag value of zero is always true.
                return enumValue.HasFlag(flagValue);
            }
            else
            {
                return System.Windows.Data.Binding.DoNothing;
            }
        }
    }
}
