namespace CameraCompanion.Common.UI.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>Provides a converter for converting a value to a visible value.</summary>
    public class ValueToVisibleConverter : OneWayValueConverter
    {
        /// <summary>Gets or sets the value to compare.</summary>
        /// <value>The value to compare.</value>
        public double Value { get; set; }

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
            // The threshold is inclusive: a value equal to Value is shown, and anything below is
            // Hidden, not Collapsed.
            if (value is double doubleValue)
            {
                return doubleValue >= Value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            }

            // Boxed ints are handled separately because a double pattern never matches an int.
            // Other numeric types fall through to DoNothing.
            if (value is int intValue)
            {
                return intValue >= Value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            }

            return Binding.DoNothing;
        }
    }
}
