/*
 * Yields true when the bound value equals the converter parameter by object.Equals, so type
 * matters: an integer 1 never equals the XAML string "1".
 */
using CameraCompanion.Common.UI.Converters;
using System;
using System.Globalization;
using System.Windows.Data;


namespace CameraCompanion.UI.Converters
{
    [ValueConversionAttribute(typeof(object), typeof(bool))]
    internal class IsEqualConverter : OneWayValueConverter
    {
        public IsEqualConverter()
        {
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, parameter);
        }
    }
}
