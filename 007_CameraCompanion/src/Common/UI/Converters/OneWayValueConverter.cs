using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a base value converter that only supports one way conversion.</summary>
    /// <remarks>Derive from this class to make converter that only supports one way conversion. It is best practice to derive from one of the other specialized types if a type is available.</remarks>
    /// <example>
    /// The following example shows how to implement a converter by deriving a converter from OneWayValueConverter.
    /// <code>
    /// public class LogicalNotConverter : OneWayValueConverter
    /// {
    ///     public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
    ///     {
    ///         if (!(value is bool))
    ///             return Binding.DoNothing;
    /// 
    ///         return !(bool)value;
    ///     }
    /// }
    /// </code>
    /// </example>
    /// <seealso cref="System.Windows.Markup.MarkupExtension" />
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    public abstract class OneWayValueConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Converts a source value to a target value.
        /// </summary>
        /// <param name="value">The source value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The conversion parameter.</param>
        /// <param name="culture">The explicit culture.</param>
        /// <returns>The target value.</returns>
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// Converts a target value to a source value.
        /// </summary>
        /// <param name="value">The target value.</param>
        /// <param name="targetType">The source type.</param>
        /// <param name="parameter">The conversion parameter.</param>
        /// <param name="culture">The explicit culture.</param>
        /// <returns>The source value.</returns>
        /// <exception cref="System.NotSupportedException">Does not support converted back (source to target).</exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // These converters are one way only, so a TwoWay binding that writes back gets this
            // exception.
            throw new NotSupportedException();
        }

        /// <summary>
        /// When implemented in derived classes, returns an object that is provided as the value of the target property for this
        /// markup extension.
        /// </summary>
        /// <param name="serviceProvider">A service provider helper that can provide services for the markup extension.</param>
        /// <returns>
        /// The object value to set on the property where the extension is applied.
        /// </returns>
        /// <remarks>
        /// If a MarkupExtension is provided from XAML, both the serviceProvider and returned value is null.
        /// The XamlReader/XamlServices loader access first instantiates the type for such MarkupExtension. A XamlType
        /// that refers to this type is made available for the IXamlTypeResolver and containing XAML object element
        /// specifications. After the instance construction, if present, any XAML attribute or property element setting
        /// of properties for this MarkupExtension instance occurs on the MarkupExtension instance, and the
        /// ProvideValue() method is invoked. The loader then uses the returned value and discards the now usually
        /// redundant MarkupExtension instance overall.
        /// </remarks>
        /// <seealso cref="System.Windows.Markup.MarkupExtension.ProvideValue" />
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Return this for one way converter, since we do not want markup extensions to instantiate new value converter
            return this;
        }
    }
}
