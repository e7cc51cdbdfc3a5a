using System;
using System.Globalization;
using System.Windows;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a converter for converting visibility values in inverted order.</summary>
    internal class VisibilityInverter : OneWayValueConverter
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
            // Inputs that are not a Visibility leave the target unchanged.
            if (!(value is Visibility))
            {
                return System.Windows.Data.Binding.DoNothing;
            }

            Visibility visibility = (Visibility)value;
            // Both Hidden and Collapsed become Visible, while Visible becomes Collapsed. Inverting
            // twice therefore turns Hidden into Collapsed, not back into Hidden.
            return (visibility == Visibility.Collapsed || visibility == Visibility.Hidden) ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
