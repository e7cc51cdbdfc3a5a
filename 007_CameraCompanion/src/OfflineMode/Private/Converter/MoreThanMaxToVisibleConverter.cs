/*
 * Turns a bound number into a Visibility: Visible when it is greater than MaxValue, Collapsed
 * otherwise, and leaves the target unchanged when the source is null or unset.
 */
namespace CameraCompanion.OfflineMode.Private.Converter
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using CameraCompanion.Common.UI.Converters;

    internal class MoreThanMaxToVisibleConverter : OneWayValueConverter
    {
        public int MaxValue { get; set; }

        /// <inheritdoc />
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing;
            }

            // The comparison is strict, so with MaxValue 3 a count of 3 collapses and 4 shows. A
            // value that ToInt32 cannot convert throws here.
            return System.Convert.ToInt32(value, CultureInfo.InvariantCulture) > this.MaxValue ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
