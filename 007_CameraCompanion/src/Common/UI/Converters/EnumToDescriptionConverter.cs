using System;
using System.Globalization;
using System.Windows.Data;
using Common.Extensions;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a converter for getting enum descriptions from enum values.</summary>
    public class EnumToDescriptionConverter : OneWayValueConverter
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
            // Only enum values are described; any other input, including null, fails this cast and
            // falls through to DoNothing.
            var enumValue = value as Enum;
            if (enumValue != null)
            {
                // The description text comes from the GetDescription extension, so the displayed
                // wording is set there, not here.
                return enumValue.GetDescription();
            }
            else
            {
                // DoNothing leaves the bound target at its current value rather than clearing it.
                return Binding.DoNothing;
            }
        }
    }
}
