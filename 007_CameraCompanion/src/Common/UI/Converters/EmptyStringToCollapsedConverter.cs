using System;
using System.Globalization;

namespace CameraCompanion.Common.UI.Converters
{
    using System.Windows;

    /// <summary>Provides a value converter to return collapsed if string is empty.</summary>
    internal class EmptyStringToCollapsedConverter : OneWayValueConverter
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
            // Null, or any value whose ToString is empty, collapses the element. Non-string values
            // are judged by their ToString text.
            return string.IsNullOrEmpty(value?.ToString()) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }
    }
}
