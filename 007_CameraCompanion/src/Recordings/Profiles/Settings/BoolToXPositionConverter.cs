/*
 * Converts a bool to a horizontal offset for one-way bindings: true gives -158, false gives 0; a
 * null or non-bool value throws at the cast.
 */
namespace CameraCompanion.Recordings.Profiles.Settings
{
    using System;
    using System.Globalization;
    using Common.UI.Converters;

    internal class BoolToXPositionConverter : OneWayValueConverter
    {
        public override object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            return (bool)value == true ? -158D : 0D;
        }
    }
}
