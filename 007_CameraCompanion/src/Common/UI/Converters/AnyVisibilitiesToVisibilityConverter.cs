using System;
using System.Globalization;
using System.Linq;

using System.Windows;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a converter for converting a multiple target element's visibility to a source element's visibility.</summary>
    internal class AnyVisibilitiesToVisibilityConverter : OneWayMultiValueConverter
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
            // Inputs that are not Visibility are ignored, so a single Visible among unset bindings
            // still counts.
            var visibilities = values?.OfType<Visibility>().ToArray();

            // If values are not set correctly, return unset value
            if (((values == null) || visibilities.IsEmpty()) || (targetType != typeof(Visibility)))
            {
                // With no visibilities or a non-Visibility target, the binding falls back to its
                // FallbackValue or the default.
                return DependencyProperty.UnsetValue;
            }

            // This is the any-of counterpart to ManyToOneVisibilityConverter: one Visible input is
            // enough to show the element.
            return visibilities.Any(vis => vis == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
