/*
 * Plays recordings from the active schedule and moves between them, reporting schedule triggers
 * and search status through events.
 */
using System;

namespace CameraCompanion.Recordings.Playback.Scheduling
{
    public interface IScheduleService
    {
        event EventHandler<ScheduleTriggeredEventArgs> ScheduleTriggered;
        event EventHandler<SearchStatusEventArgs> SearchStatusUpdated;

        /// <summary>
        /// Reports its result as a bool; the position is optional and defaults to null.
        /// </summary>
        bool PlayRecording(DateTime? position = null);

        void PlayNextRecording();
        
        void PlayPreviousRecording();

        void MoveToPreviousRecordingEnd(TimeSpan endOffset);

        bool HasRecording(DateTime position);

        RecordingClip GetLowRecordingClipForPosition(DateTime position);
    }
}
