using System;
using System.Globalization;

namespace CameraCompanion.Common.UI.Converters
{
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;

    /// <summary>Provides a value converted based on the first parameter being bigger than the second.</summary>
    /// <example>
    /// This example bind the visibility of the first Grid to true if
    /// the text length is larger than 15 and false if not.
    /// <Grid Visibility="{Binding TextBox.Text.Length, Converter={StaticResource LargerThanValueConverter}, ConverterParameter=15}" />
    /// </example>
    public class LargerThanValueConverter : OneWayValueConverter
    {
        /// <summary>Gets or sets value to return if the first parameter is bigger than the second parameter.</summary>
        /// <value>The value to return if the first parameter is bigger than the second parameter.</value>
        public object TrueValue { get; set; } = true;

        /// <summary>Gets or sets value to return if the first parameter is smaller than or the same as the second parameter.</summary>
        /// <value>The value to return if the first parameter is smaller or the same as the second parameter.</value>
        public object FalseValue { get; set; } = false;

        /// <summary>
        /// Converts the target value to the source value, given the
        /// source type, the conversion parameter and the explicit culture.
        /// </summary>
        /// <param name="value">The target value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The conversion parameter.</param>
        /// <param name="culture">The explicit culture.</param>
        /// <returns>The source value.</returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // If either operand is missing, there is nothing to compare, so the target keeps its
            // value.
            if ((value == null) || (value == DependencyProperty.UnsetValue) || (parameter == null) || (parameter == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            // The parameter usually arrives from XAML as a string such as "15", so it is parsed
            // with the invariant culture. Text that is not a number throws.
            var parameterValue = System.Convert.ToInt32(parameter, CultureInfo.InvariantCulture);
            // ToInt32 rounds non-integer values, so 15.4 becomes 15 and compares as equal to a
            // parameter of 15.
            var valueAsInt = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
            // The comparison is strict: a length of 15 against 15 gives FalseValue, and 16 gives
            // TrueValue.
            if (valueAsInt <= parameterValue)
            {
                return this.FalseValue;
            }

            return this.TrueValue;
        }
    }
}
