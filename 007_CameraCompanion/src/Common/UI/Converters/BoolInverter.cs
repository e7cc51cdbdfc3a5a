using System;
using System.Globalization;
using System.Windows.Data;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a converter for inverting bool.</summary>
    /// <remarks>This inverter converts nullable bools.</remarks>
    internal class BoolInverter : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by invoking converted property.</param>
        /// <param name="targetType">The type of the value.</param>
        /// <param name="parameter">The converter parameter to be used.</param>
        /// <param name="culture">The culture to be used in the converter.</param>
        /// <returns>
        /// A converted value.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast to bool? throws for any non-null value that is not a bool, such as
            // UnsetValue. Null maps to null.
            var nullableBool = (bool?)value;
            return nullableBool == null ? (bool?)null : !nullableBool.Value;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by invoking in reverse conversion.</param>
        /// <param name="targetType">The type of the source types.</param>
        /// <param name="parameter">The converter parameter to be used.</param>
        /// <param name="culture">The culture to be used in the converter.</param>
        /// <returns>
        /// A converted value.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // If source is bool then target type here is bool
            var nullableBool = (bool?)value;
            // Inverting twice gives back the original value, so the same logic serves the back
            // conversion.
            return nullableBool == null ? (bool?)null : !nullableBool.Value;
        }
    }
}
