/*
 * Multiplies a deviation value by a render scale and returns a Thickness with that product as a
 * negative bottom margin, for WPF multi-bindings; converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CameraCompanion.Recordings.Profiles.Settings
{
    internal class BottomMarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            {
                // Any value count other than two leaves the binding target as it is.
                if (values == null || values.Length != 2)
                {
                    return Binding.DoNothing;
                }
                var deviationFromMinimum = (double)values[0];
                var renderScale = (double)values[1];
                // A deviation of 4 at scale 1.5 gives a bottom margin of -6.
                var thickness = new Thickness(0, 0, 0, -1 * deviationFromMinimum * renderScale);
                return thickness;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
