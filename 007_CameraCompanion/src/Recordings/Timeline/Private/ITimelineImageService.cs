using System;

namespace CameraCompanion.Recordings.Timeline.Private
{
    /// <summary>
    /// Publishes per-camera timeline changes and accepts width updates from the view.
    /// </summary>
    internal interface ITimelineImageService
    {
        /// <summary>
        /// Occurs when a timeline for any camera has changed, consumed by
        /// ITimelineControlViewModel.
        /// </summary>
        event EventHandler<CameraTimelineChangedEventArgs> CameraTimelineChanged;

        /// <summary>
        /// The current pixel width of the timeline.
        /// </summary>
        void ReportNewTimelineWidth(double timelineWidth);
    }
}
