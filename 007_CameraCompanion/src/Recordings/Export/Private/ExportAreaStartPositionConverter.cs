using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace CameraCompanion.Recordings.Export.Private
{
    /// <summary>
    /// Calculates the start of the export area considering that users might have swapped the
    /// controller's starting and ending point when dragging the markers.
    /// </summary>
    internal class ExportAreaStartPositionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Bindings may pass UnsetValue or null before both marker positions resolve; DoNothing
            // keeps the last value instead of throwing on the double casts below.
            if (values.Length != 2 || values.Any(value => value == null || value == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            double startPixelPosition = (double)values[0];
            double endPixelPosition = (double)values[1];

            // The markers can be dragged past each other, so the leftmost of the two is the start.
            // Example: start 300, end 120 gives 120.
            return Math.Min(startPixelPosition, endPixelPosition);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way binding only; the area position is never written back to the markers.
            throw new NotSupportedException();
        }
    }
}
