/*
 * Builds a new linear gradient opacity mask for one shadow piece: a black start stop whose alpha
 * comes from the bound strength, clamped to 0 to 1, fades to transparent black. The parameter is a
 * Point naming a cell in a 3 by 3 grid, which picks the gradient direction and how far the fade
 * runs.
 */
using System;
using CameraCompanion.Common.UI.Converters;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace CameraCompanion.UI.Converters
{
    [ValueConversionAttribute(typeof(double), typeof(LinearGradientBrush))]
    internal class ShadowStrengthToOpacityMaskConverter : OneWayValueConverter
    {
        private const double MinShadowStrength = 0;
        private const double MaxShadowStrength = 1;
        private const double FirstOffset = 0;
        private const double EdgeEndOffset = 1;
        private const double CornerEndOffset = 0.6;
        private static readonly Color EndColor = Color.FromArgb(0, 0, 0, 0);

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both this cast and the Point cast below throw if the value or parameter is not of
            // that exact type.
            var shadowStrength = (double)value;
            if (shadowStrength < MinShadowStrength)
            {
                shadowStrength = MinShadowStrength;
            }
            else if (shadowStrength > MaxShadowStrength)
            {
                shadowStrength = MaxShadowStrength;
            }

            // Convert.ToByte rounds to even: a strength of 0.5 gives 127.5, stored as alpha 128,
            // and a strength of 1 gives 255.
            var startColor = Color.FromArgb(System.Convert.ToByte(shadowStrength * 255), 0, 0, 0);
            var shadowPosition = (Point)parameter;
            var brush = GetBrush(shadowPosition);
            brush.GradientStops.Add(new GradientStop(startColor, FirstOffset));
            // Edge pieces fade across their whole length; corner pieces reach full transparency
            // 60% of the way along.
            var endOffset = IsEdgeShadow(shadowPosition) ? EdgeEndOffset : CornerEndOffset;
            brush.GradientStops.Add(new GradientStop(EndColor, endOffset));
            return brush;
        }

        private static LinearGradientBrush GetBrush(Point shadowPosition)
        {
            // Each cell's gradient runs from the side facing the grid center outward; for example,
            // top-left (0,0) goes from its bottom-right corner to its top-left corner.
            if (shadowPosition.X == 0 && shadowPosition.Y == 0)
            {
                return new LinearGradientBrush { StartPoint = new Point(1, 1), EndPoint = new Point(0, 0) };
            }

            if (shadowPosition.X == 1 && shadowPosition.Y == 0)
            {
                return new LinearGradientBrush { StartPoint = new Point(1, 1), EndPoint = new Point(1, 0) };
            }

            if (shadowPosition.X == 2 && shadowPosition.Y == 0)
            {
                return new LinearGradientBrush { StartPoint = new Point(0, 1), EndPoint = new Point(1, 0) };
            }

            if (shadowPosition.X == 0 && shadowPosition.Y == 1)
            {
                return new LinearGradientBrush { StartPoint = new Point(1, 0), EndPoint = new Point(0, 0) };
            }

            if (shadowPosition.X == 2 && shadowPosition.Y == 1)
            {
                return new LinearGradientBrush { StartPoint = new Point(0, 0), EndPoint = new Point(1, 0) };
            }

            if (shadowPosition.X == 0 && shadowPosition.Y == 2)
            {
                return new LinearGradientBrush { StartPoint = new Point(1, 0), EndPoint = new Point(0, 1) };
            }

            if (shadowPosition.X == 1 && shadowPosition.Y == 2)
            {
                return new LinearGradientBrush { StartPoint = new Point(0, 0), EndPoint = new Point(0, 1) };
            }

            if (shadowPosition.X == 2 && shadowPosition.Y == 2)
            {
                return new LinearGradientBrush { StartPoint = new Point(0, 0), EndPoint = new Point(1, 1) };
            }

            // The center cell (1,1) and any point outside the 3 by 3 grid end up here.
            throw new ArgumentException("Invalid shadow position");
        }

        private static bool IsEdgeShadow(Point shadowPosition)
        {
            return shadowPosition.X == 1 || shadowPosition.Y == 1;
        }
    }
}
