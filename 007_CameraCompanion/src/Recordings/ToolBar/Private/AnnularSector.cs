/*
 * Draws a ring segment as a WPF Shape, centred on the middle of its bottom edge. StartAngle and
 * EndAngle pick the span, measured clockwise from straight up, and the two radii set its
 * thickness. DefiningGeometry rebuilds the outline from these values each time it is read.
 * MeasureOverride asks for a half-disc box that fits the outer radius.
 */
namespace CameraCompanion.Recordings.ToolBar.Private
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Shapes;

    internal class AnnularSector : Shape
    {
        /// <summary>
        /// Both angle properties share OnAnglesChanged, so changing either one invalidates the
        /// visual and the geometry is rebuilt on the next render.
        /// </summary>
        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register("StartAngle", typeof(double), typeof(AnnularSector),
            new PropertyMetadata(OnAnglesChanged));

        public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register("EndAngle", typeof(double), typeof(AnnularSector),
            new PropertyMetadata(OnAnglesChanged));

        public static readonly DependencyProperty OuterRadiusProperty = DependencyProperty.Register("OuterRadius", typeof(double), typeof(AnnularSector));
        public static readonly DependencyProperty InnerRadiusProperty = DependencyProperty.Register("InnerRadius", typeof(double), typeof(AnnularSector));

        public double StartAngle { get { return (double)GetValue(StartAngleProperty); } set { SetValue(StartAngleProperty, value); } }
        public double EndAngle { get { return (double)GetValue(EndAngleProperty); } set { SetValue(EndAngleProperty, value); } }
        public double OuterRadius { get { return (double)GetValue(OuterRadiusProperty); } set { SetValue(OuterRadiusProperty, value); } }
        public double InnerRadius { get { return (double)GetValue(InnerRadiusProperty); } set { SetValue(InnerRadiusProperty, value); } }

        protected override Geometry DefiningGeometry
        {
            get
            {
                // Ordering the pair lets callers give the angles either way round, and the outer
                // arc below always sweeps clockwise from the smaller angle.
                var startAngle = Math.Min(StartAngle, EndAngle);
                var endAngle = Math.Max(StartAngle, EndAngle);

                // Adding 360 before the remainder maps any angle from -360 upward into 0 to under
                // 360; for example, -30 becomes 330 and 30 stays 30.
                startAngle = (startAngle + 360) % 360;
                endAngle = (endAngle + 360) % 360;

                // The pivot is the bottom centre, which matches the half-disc size that
                // MeasureOverride requests.
                var origin = new Point(ActualWidth / 2, ActualHeight);

                var p1 = GetPoint(origin, startAngle, InnerRadius);
                var p2 = GetPoint(origin, startAngle, OuterRadius);
                var p3 = GetPoint(origin, endAngle, InnerRadius);
                var p4 = GetPoint(origin, endAngle, OuterRadius);

                // The outline starts at the inner start point, goes out to the outer start point,
                // and runs clockwise along the outer circle to the outer end point. It then goes
                // in to the inner end point and runs counterclockwise along the inner circle back
                // to the start, where the figure closes.
                var segments = new PathSegment[]
                {
                    new LineSegment(p2, true),
                    new ArcSegment(p4, OuterCircleSize, 0, IsLargeArc, SweepDirection.Clockwise, true),
                    new LineSegment(p3, true),
                    new ArcSegment(p1, InnerCircleSize, 0, IsLargeArc, SweepDirection.Counterclockwise, true),
                };

                var figure = new PathFigure(p1, segments, true);
                var geometry = new PathGeometry();

                geometry.Figures.Add(figure);

                return geometry;
            }
        }

        private Size OuterCircleSize => new Size(OuterRadius, OuterRadius);
        private Size InnerCircleSize => new Size(InnerRadius, InnerRadius);

        /// <summary>
        /// Spans over 180 degrees need the large-arc flag; for example, -30 to 30 spans 60, so the
        /// flag is false.
        /// </summary>
        private bool IsLargeArc => Math.Abs(EndAngle - StartAngle) % 360 > 180;

        protected override Size MeasureOverride(Size constraint)
        {
            // The width is twice the outer radius and the height is one radius; for example, an
            // outer radius of 40 gives 80 by 40.
            return new Size(OuterRadius*2, OuterRadius);
        }

        private static void OnAnglesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AnnularSector)d).InvalidateVisual();
        }

        /// <summary>
        /// Subtracting 90 makes 0 degrees point straight up from the origin. Angle 0 gives
        /// cos(-90)=0 and sin(-90)=-1, an offset of (0, -radius), which lies above the origin
        /// because screen y grows downward. Angle 90 gives (radius, 0), to the right.
        /// </summary>
        private static Point GetPoint(Point origin, double angle, double radius)
        {
            var vertical = radius * Math.Cos(AngleToRadians(angle - 90));
            var horizontal = radius * Math.Sin(AngleToRadians(angle - 90));

            var point = new Point(vertical, horizontal);
            point.Offset(origin.X, origin.Y);
            return point;
        }

        private static double AngleToRadians(double angle)
        {
            return (angle * Math.PI) / 180;
        }
    }
}
