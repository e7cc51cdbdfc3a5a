using System;
using System.Globalization;
using System.Linq;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a value converter for converting multiple target values to a sum source value.</summary>
    public class SumConverter : OneWayMultiValueConverter
    {
        /// <summary>
        /// Converts an array of target values to a source value, given the
        /// source type, the conversion parameter and the explicit culture.
        /// </summary>
        /// <param name="values">The target values.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The conversion parameter.</param>
        /// <param name="culture">The explicit culture.</param>
        /// <returns>The source value.</returns>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Only boxed doubles are counted; ints, strings and UnsetValue add 0. For example,
            // 1.5, 2 (an int) and 3.0 sum to 4.5.
            return values.Sum(v => v is double ? (double)v : 0.0);
        }
    }
}
