using System;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a converter for converting a multiple target element's visibility to a source element's visibility.</summary>
    public class ManyToOneVisibilityConverter : OneWayMultiValueConverter
    {
        /// <summary>
        /// Converts a array of target objects to a source object, given the
        /// source type, the conversion parameter and the explicit culture.
        /// </summary>
        /// <param name="values">The target values.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The conversion parameter.</param>
        /// <param name="culture">The explicit culture.</param>
        /// <returns>The source value.</returns>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Values that are not Visibility are ignored, so only the valid visibilities decide
            // the result.
            var visibilities = values?.OfType<Visibility>().ToArray();

            // If there is no usable input or the target type is wrong, UnsetValue lets the binding
            // fall back.
            if (((values == null) || visibilities.IsEmpty()) || (targetType != typeof(Visibility)))
            {
                return DependencyProperty.UnsetValue;
            }

            // Unlike the visible-or-hidden variant, this returns Collapsed, so the element gives
            // up its layout space.
            return visibilities.All(vis => vis == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
