using System.Collections.Generic;
using System.Threading.Tasks;
using CameraCompanion.Recordings.Playback.Scheduling;

namespace CameraCompanion.Recordings.Timeline.Private.Rendering
{
    /// <summary>
    /// Serial job processor for synchronizing image render jobs.
    /// </summary>
    internal interface IImageJobProcessor
    {
        /// <summary>
        /// Render jobs are processed one after another, and each produces a brush for the given
        /// clips, interval and pixel width.
        /// </summary>
        Task<System.Windows.Media.Brush> RenderBrushAsync(
            IList<RecordingClip> recordings, DateTimeInterval interval, int timelineWidth);
    }
}
