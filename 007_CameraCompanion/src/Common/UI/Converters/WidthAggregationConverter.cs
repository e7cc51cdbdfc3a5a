using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a converter to convert a multiple target values to a single width value.</summary>
    internal class WidthAggregationConverter : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// Converts source values to a value for the binding target. The data binding engine calls this method when it
        /// propagates the values from source bindings to the binding target.
        /// </summary>
        /// <param name="values">
        /// The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding" /> produces. The
        /// value <see cref="F:System.Windows.DependencyProperty.UnsetValue" /> indicates that the source binding has no value to
        /// provide for conversion.
        /// </param>
        /// <param name="targetType">
        /// The type of the binding target property.
        /// </param>
        /// <param name="parameter">
        /// The converter parameter to use.
        /// </param>
        /// <param name="culture">
        /// The culture to use, if it is applicable to the implementation of
        /// the interface.
        /// </param>
        /// <returns>
        /// A converted value.If the method returns null,
        /// the valid null value is used.A return value of
        /// <see cref="T:System.Windows.DependencyProperty" />.<see cref="F:System.Windows.DependencyProperty.UnsetValue" />
        /// indicates that the converter did not produce a value, and that the binding
        /// will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" />
        /// if it is available, or else will use the default value.
        /// A return value of <see cref="T:System.Windows.Data.Binding" />.
        /// <see cref="F:System.Windows.Data.Binding.DoNothing" /> indicates that the
        /// binding does not transfer the value or use the
        /// <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> or the
        /// default value.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A single null or unset input stops the aggregation, so the target keeps its previous
            // width.
            if (values.Any(value =>value == null || value == System.Windows.DependencyProperty.UnsetValue))
            {
                return System.Windows.Data.Binding.DoNothing;
            }

            // Only inputs whose integer value is greater than 0 are kept, and the largest of the
            // original values is returned. For example, 0, 120 and 80 give 120. If every input is
            // 0 or less, the result is DoNothing.
            return values.Where(value => System.Convert.ToInt32(value, CultureInfo.InvariantCulture) > 0).Max() ?? System.Windows.Data.Binding.DoNothing;
        }

        /// <summary>
        /// Converts a binding target value to the source binding values.
        /// </summary>
        /// <param name="value">
        /// The value that the binding target produces.
        /// </param>
        /// <param name="targetTypes">
        /// The array of types to convert to. The array length indicates the
        /// number and types of values that are suggested for the method to
        /// return.
        /// </param>
        /// <param name="parameter">
        /// The converter parameter to use.
        /// </param>
        /// <param name="culture">
        /// The culture to use, if it is applicable to the implementation of
        /// the interface.
        /// </param>
        /// <returns>
        /// An array of values that have been converted
        /// from the target value back to the source values.
        /// </returns>
        /// <exception cref="NotSupportedException">
        /// As this is a one way converter, this method should never be called directly, and should always throw a NotSupportedException.
        /// </exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
