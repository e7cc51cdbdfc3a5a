using System;
using System.Globalization;

namespace CameraCompanion.Common.UI.Converters
{
    using System.Windows;

    /// <summary>Provides a converter for converting null to unset.</summary>
    internal class NullToUnsetConverter : OneWayValueConverter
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
            // UnsetValue makes the binding use its FallbackValue or the default, where null would
            // be set as an actual value.
            return value ?? DependencyProperty.UnsetValue;
        }
    }
}
