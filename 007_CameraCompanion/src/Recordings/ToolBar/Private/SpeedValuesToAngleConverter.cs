/*
 * Maps a value within min..max linearly onto -54 to +54 degrees for a multi-binding, and it cannot
 * convert back.
 */
namespace CameraCompanion.Recordings.ToolBar.Private
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    class SpeedValuesToAngleConverter : IMultiValueConverter
    {
        private const int TotalAngle = 54 * 2;
        private const int AngleOffset = -54;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var value = (double) values[0];
            var min = (double) values[1];
            var max = (double) values[2];
            var relative = max - min;

            // Expects three doubles; for example, min 0, max 6 and value 3 give 0 degrees, while
            // equal min and max divide by zero.
            return (value - min)/relative*TotalAngle + AngleOffset;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
