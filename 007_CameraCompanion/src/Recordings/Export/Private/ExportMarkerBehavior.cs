using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.Export.Private
{
    /// <summary>
    /// This class contains the logic for moving the ExportMarker when it is dragged and for updating the markers position
    /// when its relative position changes or when the users zooms in/out
    /// </summary>
    internal class ExportMarkerBehavior : BehaviorBase<Thumb>
    {
        /// <summary>
        /// This property contains the position of the ExportMarker relative to the TimelineWidth.
        /// This value should be in the range from 0 (Far left) to 1 (far right).
        /// This value will be sent to the ViewModel.
        /// </summary>
        public double Position
        {
            get { return (double)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        /// <summary>
        /// This value contains the absolute position of the ExportMarker, not relative to the TimeLine width.
        /// </summary>
        public double PixelPosition
        {
            get { return (double)GetValue(PixelPositionProperty); }
            set { SetValue(PixelPositionProperty, value); }
        }

        /// <summary>
        /// This value contains the width of the border that the thumb can move within.
        /// </summary>
        public double AvailableWidth
        {
            get { return (double)GetValue(AvailableWidthProperty); }
            set { SetValue(AvailableWidthProperty, value); }
        }

        /// <summary>
        /// I this value contains the with of the timeline currently being displayed.
        /// </summary>
        public double TimelinePixelWidth
        {
            get { return (double)GetValue(TimelinePixelWidthProperty); }
            set { SetValue(TimelinePixelWidthProperty, value); }
        }

        /// <summary>
        /// Sets or gets the left position of the thumb
        /// </summary>
        double ThumbPosition
        {
            get
            {
                // Canvas.Left is NaN until set, which is read as the left edge.
                double left = AssociatedObject != null ? Canvas.GetLeft(AssociatedObject) : double.NaN;
                if (!double.IsNaN(left))
                {
                    return left;
                }
                return 0;
            }

            set
            {
                // Position or width callbacks can fire before the behavior is attached, so setting
                // the thumb is skipped then.
                if (AssociatedObject != null)
                {
                    Canvas.SetLeft(AssociatedObject, value);
                }
            }
        }

        protected override void Initialize()
        {
            AssociatedObject.DragDelta += ExportMarkerDragDelta;
        }

        protected override void Uninitialize()
        {
            AssociatedObject.DragDelta -= ExportMarkerDragDelta;
        }

        /// <summary>
        /// Moves the marker by the drag delta and publishes both the relative and the pixel
        /// position.
        /// </summary>
        private void ExportMarkerDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Ignore event when not initialized
            if (AvailableWidth == 0)
            {
                return;
            }

            // The value is not clamped, so a drag past either edge gives a Position outside 0..1.
            double absolutePosition = ThumbPosition + e.HorizontalChange;

            // Example: thumb at 200, change +50, width 500 gives Position 0.5 and PixelPosition
            // 250.
            Position = absolutePosition / AvailableWidth;
            PixelPosition = absolutePosition;
        }

        /// <summary>
        /// Applies a Position set from the view model to the thumb, keeping PixelPosition in step.
        /// </summary>
        private static void PositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ExportMarkerBehavior exportMarkerBehavior = (ExportMarkerBehavior)d;
            

            // Setting Position from a drag calls back here and sets the same left value again.
            exportMarkerBehavior.ThumbPosition = (double)e.NewValue * exportMarkerBehavior.AvailableWidth;
            exportMarkerBehavior.PixelPosition = exportMarkerBehavior.ThumbPosition;
        }

        /// <summary>
        /// On resize or zoom, the relative Position is kept and the pixel location is recomputed.
        /// Example: Position 0.25 with width 800 gives 200.
        /// </summary>
        private static void AvailableWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ExportMarkerBehavior exportMarkerBehavior = (ExportMarkerBehavior)d;

            exportMarkerBehavior.ThumbPosition = exportMarkerBehavior.Position * exportMarkerBehavior.AvailableWidth;
            exportMarkerBehavior.PixelPosition = exportMarkerBehavior.ThumbPosition;

            // The displayed timeline width follows the available width, so the export area
            // bindings scale together.
            exportMarkerBehavior.TimelinePixelWidth = exportMarkerBehavior.AvailableWidth;
        }

        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(
            "Position", typeof(double), typeof(ExportMarkerBehavior), new PropertyMetadata(PositionChanged));

        public static readonly DependencyProperty PixelPositionProperty = DependencyProperty.Register(
            "PixelPosition", typeof(double), typeof(ExportMarkerBehavior));

        public static readonly DependencyProperty AvailableWidthProperty = DependencyProperty.Register(
            "AvailableWidth", typeof(double), typeof(ExportMarkerBehavior), new PropertyMetadata(AvailableWidthChanged));

        public static readonly DependencyProperty TimelinePixelWidthProperty = DependencyProperty.Register(
            "TimelinePixelWidth", typeof(double), typeof(ExportMarkerBehavior));
    }
}
