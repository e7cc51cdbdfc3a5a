using System;
using System.Windows.Media;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.Export;
using CameraCompanion.Recordings.Playback;

namespace CameraCompanion.Recordings.Timeline.Private
{
    /// <summary>
    /// A single camera row on the timeline; what IsSelected highlights depends on whether
    /// SearchResult is set.
    /// </summary>
    internal interface ITimelineControlItemViewModel : IViewModelBase, IExportItem, ISortableCamera, IDisposable
    {
        /// <summary>
        /// The export state for this camera row.
        /// </summary>
        IExportViewModel ExportViewModel { get; }

        /// <summary>
        /// VMD window marker brush.
        /// </summary>
        Brush TimelineBrush { get; set; }

        /// <summary>
        /// Indicates whether the camera camera is active searching for any reason.  This
        /// signals the streaming services that they should run their search processes.
        /// </summary>
        bool IsSearching { get; set; }

        /// <summary>
        /// Indicates whether the mouse is hovering over the camera.
        /// </summary>
        bool IsHovered { get; set; }

        /// <summary>
        /// Indicates whether the camera is selected, clicking on the timeline control.
        ///
        /// What "time" this selected state refers to depends on the SearchResult.
        ///
        /// If there is no SearchResult, only the DateClicked matters, and the highlight
        /// is across the whole width of the timeline.
        ///
        /// If there is a search result, then both the DateClicked and the SearchResult
        /// matter.  The highlight is relative to the SearchResult.
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>Controls whether the image for this camera is shown.</summary>
        bool IsVisible { get; set; }

        /// <summary>Stores the results of the last search for recordings.</summary>
        SchedulerResult SearchResult { get; set; }
    }
}
