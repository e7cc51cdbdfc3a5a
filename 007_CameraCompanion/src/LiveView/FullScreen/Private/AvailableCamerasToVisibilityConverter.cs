/*
 * Shows an element only when the bound number of available cameras reaches the count given as the
 * converter parameter, and collapses it otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using CameraCompanion.Common.UI.Converters;

namespace CameraCompanion.LiveView.FullScreen.Private
{
    internal class AvailableCamerasToVisibilityConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var availableCameras = (int)value;
            var requiredCameras = int.Parse(parameter.ToString(), culture);

            // For example, 3 available cameras with parameter "4" give Collapsed, while 4 or more
            // give Visible.
            return availableCameras >= requiredCameras ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
