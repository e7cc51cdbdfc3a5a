using System;
using System.Globalization;
using System.Windows;
using CameraCompanion.Common.UI.Converters;

namespace CameraCompanion.Video.VideoViewModels.Private
{
    /// <summary>
    /// Shows a child of the smooth video only while it is the current streamer: the first value is
    /// the child, the second the current streamer. The other child is Hidden, not Collapsed, so it
    /// keeps its render surface while its stream starts.
    /// </summary>
    internal class CurrentStreamerToVisibilityConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values != null && values.Length == 2 && values[0] != null && ReferenceEquals(values[0], values[1])
                ? Visibility.Visible
                : Visibility.Hidden;
        }
    }
}
