using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a base multi-value converter that only supports one way conversion.</summary>
    public abstract class OneWayMultiValueConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// Converts the source values to a target value.
        /// </summary>
        public abstract object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// Converting back is not supported.
        /// </summary>
        /// <exception cref="System.NotSupportedException">Always.</exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The converter itself, as for <see cref="OneWayValueConverter"/>.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
