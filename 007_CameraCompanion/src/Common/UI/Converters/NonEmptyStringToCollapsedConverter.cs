using System;
using System.Globalization;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a value converter to return collapsed if string is not empty.</summary>
    internal class NonEmptyStringToCollapsedConverter : OneWayValueConverter
    {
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
            // Null, or a value whose ToString is empty, shows the element. Any other text
            // collapses it, which is the inverse of EmptyStringToCollapsedConverter.
            return string.IsNullOrEmpty(value?.ToString()) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
    }
}
