/*
 * Builds a clip rectangle from an element's width and height that covers one half of that element.
 * A true parameter clips away the left half, and right-to-left UI cultures swap the sides.
 * Example: width 800, height 450 and parameter true in a left-to-right culture give Rect(400, 0,
 * 400, 450); in a right-to-left culture they give Rect(0, 0, 400, 450).
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace CameraCompanion.Recordings.Profiles.Settings.Private.SplitVideo
{
    internal class SizeToClipConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than exactly two values leaves the target property untouched.
            if (values == null || values.Length != 2)
            {
                return Binding.DoNothing;
            }

            var width = (double)values[0];
            var height = (double)values[1];

            var location = IsClippingLeftSide(parameter) 
                ? new Point(width / 2, 0)
                : new Point(0, 0);

            return new RectangleGeometry(new Rect(location, new Size(width / 2, height)));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static bool IsClippingLeftSide(object parameter)
        {
            // With no parameter, or one that does not parse as a bool, the culture alone decides:
            // the left half is clipped only in right-to-left cultures.
            if (parameter == null)
            {
                return IsTextRightToLeft;
            }

            if (bool.TryParse(parameter.ToString(), out var isClippingLeftSide))
            {
                return IsTextRightToLeft ? !isClippingLeftSide : isClippingLeftSide;
            }

            return IsTextRightToLeft;
        }

        private static bool IsTextRightToLeft => CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft;
    }
}
