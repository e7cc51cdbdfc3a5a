/*
 * Yields true when every bound value equals the first by object.Equals; for example, {1,1,1} gives
 * true and {1,1,2} gives false. Fewer than two values leave the target unchanged, and converting
 * back throws.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace CameraCompanion.UI.Converters
{
    internal class IsEqualMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 2)
            {
                return Binding.DoNothing;
            }

            var first = values.First();
            return values.Skip(1).All(o => Equals(first, o));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
