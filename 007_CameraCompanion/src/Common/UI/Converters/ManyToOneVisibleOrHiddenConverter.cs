using System;
using System.Globalization;
using System.Linq;
using CameraCompanion.Common.UI.Converters;

namespace CameraCompanion.Common.UI.Converters
{
    using System.Windows;

    /// <summary>Provides a converter for converting a multiple target element's visibility to a source element's visibility.</summary>
    public class ManyToOneVisibleOrHiddenConverter : OneWayMultiValueConverter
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
            // Values that are not Visibility, such as UnsetValue, are dropped. The check then uses
            // only the values that remain.
            var visibilities = values?.OfType<Visibility>().ToArray();

            // If there is no visibility to judge, or the target is not a Visibility property,
            // UnsetValue lets the binding use its fallback.
            if (((values == null) || visibilities.IsEmpty()) || (targetType != typeof(Visibility)))
            {
                return DependencyProperty.UnsetValue;
            }

            // The result is Visible only if every input is Visible. Otherwise it is Hidden, which
            // keeps the layout space.
            return visibilities.All(vis => vis == Visibility.Visible) ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
