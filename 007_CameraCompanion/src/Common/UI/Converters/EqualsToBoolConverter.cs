using System;
using System.Globalization;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a value converter for converting equals to boolean.</summary>
    public class EqualsToBoolConverter : OneWayValueConverter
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
            // Convert parameter to the type of the value
            if (value == null)
                return false;
            var converted = value is Enum && parameter is string
                ? Enum.Parse(value.GetType(), (string)parameter)
                : System.Convert.ChangeType(parameter, value.GetType(), CultureInfo.InvariantCulture);
            //check converted value
            return object.Equals(converted, value);
        }
    }
}
