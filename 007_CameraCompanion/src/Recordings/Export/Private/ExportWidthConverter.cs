using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace CameraCompanion.Recordings.Export.Private
{
    /// <summary>
    /// Calculates the width of the export area. The export area is taking users swapping end and start
    /// positions into account by absolute value calculation to the width.
    /// </summary>
    internal class ExportWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Bindings may pass UnsetValue or null before both positions resolve; DoNothing keeps
            // the last width.
            if (values.Length != 2 || values.Any(value => value == null || value == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            double startPixelPosition = (double)values[0];
            double endPixelPosition = (double)values[1];

            // The absolute value keeps the width positive when the end marker is left of the
            // start. Example: 300 and 120 give 180.
            return Math.Abs(startPixelPosition - endPixelPosition);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way binding only; a width cannot be split back into two marker positions.
            throw new NotSupportedException();
        }
    }
}
