using System.Collections.Generic;
using System.Threading.Tasks;
using CameraCompanion.Recordings.Playback.Scheduling;

namespace CameraCompanion.Recordings.Timeline.Private.Rendering
{
    /// <summary>
    /// Renders recording clips within the interval into a brush that is timelineWidth pixels wide.
    /// </summary>
    internal interface ITimelineRenderer
    {
        /// <summary>
        /// Render the timelines into image data.
        /// </summary>
        /// <param name="recordings">Recordings as list of start and endpoints.</param>
        /// <param name="interval">Timeline render <see cref="DateTimeInterval"/>.</param>
        /// <param name="timelineWidth">Pixel width in which the timeline is rendered in.</param>
        Task<System.Windows.Media.Brush> RenderTimelineAsync(
            IList<RecordingClip> recordings, DateTimeInterval interval, int timelineWidth);
    }
}
