/*
 * Hides an element when its bound value is null or renders as an empty string, and shows it
 * otherwise.
 */
using System;
using System.Globalization;
using CameraCompanion.Common.UI.Converters;
using System.Windows.Data;
using System.Windows;

namespace CameraCompanion.UI.Converters
{
    [ValueConversionAttribute(typeof(object), typeof(Visibility))]
    internal class EmptyStringToCollapsedConverter : OneWayValueConverter
    {
        public EmptyStringToCollapsedConverter()
        {
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Whitespace such as " " is not empty, so it stays Visible.
            return string.IsNullOrEmpty(value?.ToString()) ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
