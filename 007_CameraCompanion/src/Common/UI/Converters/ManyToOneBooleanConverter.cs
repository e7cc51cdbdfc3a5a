using System;
using System.Globalization;
using System.Linq;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a value converter for converting multiple target values to a boolean source value.</summary>
    public class ManyToOneBooleanConverter : OneWayMultiValueConverter
    {
        /// <summary>
        /// Converts a array of target boolean values to a boolean source value, given the
        /// source type, the conversion parameter and the explicit culture.
        /// </summary>
        /// <param name="values">The target values.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The conversion parameter.</param>
        /// <param name="culture">The explicit culture.</param>
        /// <returns>The source value.</returns>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Collect the booleans
            var booleans = values?.OfType<bool>().ToArray();

            // Return false if booleans are null of empty
            if ((booleans == null) || booleans.IsEmpty())
            {
                // With no boolean inputs at all, the result is false rather than the vacuous true
                // that All would return.
                return false;
            }

            // Return true if all booleans are true
            return booleans.All(b => b);
        }
    }
}
