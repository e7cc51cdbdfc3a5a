/*
 * Keeps the timeline image width, the export zoom edges and the position thumb in step with the
 * view model and the scroll viewer. It also turns thumb drags, clicks and touch gestures into
 * position changes. Times map linearly to pixels: a position divided by the interval duration,
 * times the image width, gives its x coordinate, and drags use the reverse mapping. The control
 * follows whichever view model is its data context and recomputes layout after property changes
 * and scrolls.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CameraCompanion.Recordings.Timeline.Private;

namespace CameraCompanion.Recordings.Timeline
{
    internal partial class TimelineControl
    {
        /// <summary>
        /// A single tap counts as a click only if it is more than this many Timestamp units away
        /// from the last multi-touch tap.
        /// </summary>
        private const int TicksBetweenTouches = 100;
        private int ticksAtLastTouch;

        public TimelineControl()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        private TimelineControlViewModel ViewModel => DataContext as TimelineControlViewModel;

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing keeps a replaced view model from moving this control.
            if (e.OldValue is INotifyPropertyChanged oldViewModel)
            {
                oldViewModel.PropertyChanged -= OnViewModelPropertyChanged;
            }

            if (e.NewValue is INotifyPropertyChanged newViewModel)
            {
                newViewModel.PropertyChanged += OnViewModelPropertyChanged;
            }

            UpdateTimelineWidth();
        }

        /// <summary>
        /// A zoom widens the image; a new position or interval moves the position marker. The
        /// clock's ticks change the position off the UI thread, so the update is passed to it.
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => OnViewModelPropertyChanged(sender, e)));
                return;
            }

            // An empty property name means any property may have changed, so the width is
            // recomputed as well.
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == nameof(TimelineControlViewModel.ZoomLevel))
            {
                UpdateTimelineWidth();
            }

            UpdateThumbPosition();
        }

        private void ImageScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            UpdateTimelineWidth();
        }

        /// <summary>
        /// The image is the visible width times the zoom level; the export markers are told the
        /// times at the visible edges.
        /// </summary>
        private void UpdateTimelineWidth()
        {
            var viewModel = ViewModel;
            // Without a viewport width the image width would be zero, and ticksPerPixel below
            // would divide by it.
            if (viewModel == null || ImageScrollViewer.ViewportWidth <= 0)
            {
                return;
            }

            viewModel.TimelineImageWidth = ImageScrollViewer.ViewportWidth * viewModel.ZoomLevel;

            var interval = viewModel.DateTimeInterval;
            // Example: a one-hour interval (36,000,000,000 ticks) on a 500 pixel viewport at zoom
            // 4 gives a 2000 pixel image and 18,000,000 ticks (1.8 s) per pixel. A horizontal
            // offset of 1000 pixels then puts ZoomStart 30 minutes and ZoomEnd 45 minutes after
            // the interval start.
            var ticksPerPixel = interval.Duration.Ticks / viewModel.TimelineImageWidth;
            viewModel.ExportViewModel.ZoomStart = interval.Start.AddTicks((long)(ImageScrollViewer.HorizontalOffset * ticksPerPixel));
            viewModel.ExportViewModel.ZoomEnd = interval.Start.AddTicks((long)((ImageScrollViewer.HorizontalOffset + ImageScrollViewer.ViewportWidth) * ticksPerPixel));
            UpdateThumbPosition();
        }

        private void UpdateThumbPosition()
        {
            var viewModel = ViewModel;
            // Position is a TimeSpan from the interval start. With no positive duration, the ratio
            // below has no meaning, so the thumb stays where it is.
            if (viewModel == null || viewModel.DateTimeInterval.Duration.Ticks <= 0)
            {
                return;
            }

            var left = viewModel.Position.Ticks / (double)viewModel.DateTimeInterval.Duration.Ticks * viewModel.TimelineImageWidth;
            // The left offset is clamped at zero. For a position of 15 minutes in the one-hour,
            // 2000 pixel example it is 500.
            PositionThumb.Margin = new Thickness(Math.Max(0, left), 0, 0, 0);
        }

        private void PositionThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            ViewModel?.OnThumbDragStarted.Execute(null);
        }

        /// <summary>
        /// Moves the position by the dragged distance (the view model pushes it to the clock while
        /// the mouse is down), then lets the view model show the scrubbing image for it.
        /// </summary>
        private void PositionThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel == null || viewModel.TimelineImageWidth <= 0)
            {
                return;
            }

            var x = PositionThumb.Margin.Left + e.HorizontalChange;
            // The inverse of UpdateThumbPosition: an x of 500 in the 2000 pixel, one-hour example
            // gives a position of 15 minutes.
            viewModel.Position = TimeSpan.FromTicks((long)(x / viewModel.TimelineImageWidth * viewModel.DateTimeInterval.Duration.Ticks));
            viewModel.OnThumbDragDelta.Execute(null);
        }

        private void PositionThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            ViewModel?.OnThumbDragCompleted.Execute(null);
        }

        /// <summary>
        /// A click on a camera's lane moves the position there, as a touch tap does.
        /// </summary>
        private void ImageListBoxPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ScrollBehavior.PerformTimelineClick(e.GetPosition(this.ImageListBox).X);
        }

        private void PreviewOnStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            // A two-finger tap and a press-and-hold both open the grid's context menu anchored to
            // the grid.
            if (e.SystemGesture == SystemGesture.TwoFingerTap)
            {
                this.ContextGrid.ContextMenu.PlacementTarget = this.ContextGrid;
                this.ContextGrid.ContextMenu.IsOpen = true;
                e.Handled = true;
            }
            else if (e.SystemGesture == SystemGesture.HoldLeave)
            {
                this.ContextGrid.ContextMenu.PlacementTarget = this.ContextGrid;
                this.ContextGrid.ContextMenu.IsOpen = true;
                e.Handled = true;
            }
            else if (e.SystemGesture == SystemGesture.Tap && this.ImageListBox.AreAnyTouchesOver)
            {
                // A tap with several touches over the lane only records its timestamp. A later
                // single-touch tap moves the position only when it falls more than
                // TicksBetweenTouches from that timestamp, so lifting the fingers of a
                // multi-finger tap does not also click.
                var numTouches = this.ImageListBox.TouchesOver.Count();
                if (numTouches > 1)
                {
                    this.ticksAtLastTouch = e.Timestamp;
                }
                else if (System.Math.Abs(this.ticksAtLastTouch - e.Timestamp) > TicksBetweenTouches)
                {
                    this.ScrollBehavior.PerformTimelineClick(e.GetPosition(this.ImageListBox).X);
                    e.Handled = true;
                }
            }
        }
    }
}
