using System;

namespace CameraCompanion.Recordings.Timeline.Private
{
    /// <summary>
    /// Scroll behaviour of the timeline image that also lets a touch tap move the position marker.
    /// </summary>
    internal class ZoomScrollBehavior : ScrollingBehavior
    {
        /// <summary>
        /// Moves the marker to <paramref name="x"/> pixels into the timeline image, as a click does.
        /// </summary>
        public void PerformTimelineClick(double x)
        {
            if (!(this.AssociatedObject.DataContext is TimelineControlViewModel viewModel) || viewModel.TimelineImageWidth <= 0)
                return;

            viewModel.IsMouseDown = true;
            viewModel.Position = TimeSpan.FromTicks((long)(x / viewModel.TimelineImageWidth * viewModel.DateTimeInterval.Duration.Ticks));
            viewModel.IsMouseDown = false;
        }
    }
}
