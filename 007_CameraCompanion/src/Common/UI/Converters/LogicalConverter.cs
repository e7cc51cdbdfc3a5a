using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a converter for making any logical operation between multiple boolean target values (AND, OR).</summary>
    [ValueConversion(typeof(bool), typeof(bool))]
    public class LogicalConverter : IMultiValueConverter
    {
        /// <summary>
        /// Parameters are upper-cased before being compared with these constants, so "or" and "Or"
        /// also match.
        /// </summary>
        private const string Or = "OR";
        /// <summary>
        /// This mode is also the fallback branch below, once validation has limited the parameter
        /// to OR or AND.
        /// </summary>
        private const string And = "AND";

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
            // Return do nothing if values has unset values
            if ((values == DependencyProperty.UnsetValue) || (values.Any(v => v == DependencyProperty.UnsetValue)))
            {
                // If any input is still unset, the result is not computed, so a partial result is
                // never shown.
                return Binding.DoNothing;
            }

            // A bool? that is null counts as false. Other values go through ToBoolean with the
            // binding culture, so the strings "True" and "False" work, while other text throws.
            var boolValues = values.Select(v => v is bool? ? ((bool?)v).GetValueOrDefault() : System.Convert.ToBoolean(v, culture)).ToList();

            // Return do nothing if there are fewer than two values
            // Validate parameter
            if ((boolValues.Count < 2) || !ValidateParameter(parameter))
            {
                // A logical operation needs at least two operands, and the parameter must be OR or
                // AND. Otherwise the target is left unchanged.
                return Binding.DoNothing;
            }

            if (parameter.ToString().ToUpperInvariant() == Or)
            {
                // OR gives TrueValue if any input is true; for example, false and true give
                // TrueValue.
                return boolValues.Any(value => value == true) ? this.TrueValue : this.FalseValue;
            }
            else
            {
                // AND gives TrueValue only when every input is true.
                return boolValues.All(value => value == true) ? this.TrueValue : this.FalseValue;
            }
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
        /// <exception cref="NotSupportedException">As this is a one way converter, the method should never be called directly, and will always throw a NotSupportedException.</exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The result of an AND or OR cannot be split back into its inputs, so back conversion
            // is not supported.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Validates the parameter value.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>True if parameter value is valid, false otherwise.</returns>
        private static bool ValidateParameter(object parameter)
        {
            // A missing parameter is invalid, so a binding without a ConverterParameter never
            // evaluates.
            if (parameter == null)
            {
                return false;
            }

            // The comparison ignores case, but surrounding whitespace is not trimmed, so " OR" is
            // rejected.
            var parameterDirection = parameter.ToString().ToUpperInvariant();
            return (parameterDirection == Or) || (parameterDirection == And);
        }

        /// <summary>Gets or sets value to return if all target values are true.</summary>
        /// <value>The value to return if all target values are true.</value>
        public object TrueValue { get; set; } = true;

        /// <summary> Gets or sets value to return if some or all target values are false. </summary>
        /// <value>The value to return if some or all target values are false.</value>
        public object FalseValue { get; set; } = false;
    }
}
