using System.Windows.Input;

namespace CameraCompanion.Recordings.Timeline
{
    /// <summary>
    /// Setting IsTimelineAggregated switches between the day span and the week span and changes the
    /// scheduler interval.
    /// </summary>
    internal interface ITimelineControlViewModel
    {
        /// <summary>
        /// Commands for zooming, stepping and navigating the timeline view.
        /// </summary>
        ICommand ZoomCommand { get; }
        ICommand NextItemCommand { get; }
        ICommand PreviousItemCommand { get; }
        ICommand GoToTimeCommand { get; }
        ICommand StepRightCommand { get; }
        ICommand StepLeftCommand { get; }

        /// <summary> Denotes whether we are currently searching any of our cameras. </summary>
        bool IsAnyCameraSearching { get; }

        /// <summary>
        /// True when the timeline is in DaySpan mode, false when in WeekSpan mode.
        ///
        /// When this is set, we will change the Interval of the PlaybackScheduler.
        /// </summary>
        bool IsTimelineAggregated { get; set; }

        /// <summary>
        /// ZoomLevel set by toolbar slider.
        /// </summary>
        double ZoomLevel { get; set; }

        /// <summary>Indicates whether the timeline can be expanded.</summary>
        bool CanExpand { get; }

        /// <summary>Tooltip indicating whether the timeline should be expanded or condensed.</summary>
        string ExpanderToolTip { get; }

        /// <summary>Pixel position of the recording end position.</summary>
        double RecordingEndPixelPosition { get; }
    }
}
