using CameraCompanion.Recordings.Playback.Scheduling;
using System;

namespace CameraCompanion.Recordings.Playback
{
    /// <summary>
    /// Timeline state: the current position and the clips around it.
    /// </summary>
    public interface ITimelineService
    {
        /// <summary>
        /// Indicates that a time tick has occurred.
        /// </summary>
        event EventHandler<TickEventArgs> Tick;

        /// <summary>
        /// Gets or sets the timeline time position.
        /// </summary>
        DateTime Position { get; set; }

        /// <summary>
        /// True while the user is scrubbing, when a preview rather than normal playback is shown.
        /// </summary>
        bool IsPreviewing { get; set; }

        RecordingClip RecordingClip { get; }
        
        /// <summary>
        /// Low quality clip used alongside the high quality one, for example for previews.
        /// </summary>
        RecordingClip LowQualityRecordingClip { get; }
    }
}
