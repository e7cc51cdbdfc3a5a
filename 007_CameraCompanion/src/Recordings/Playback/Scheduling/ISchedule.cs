/*
 * Cursor over one camera's scheduled recording clips: the current clip, its low-quality
 * counterpart and the scheduled start and stop times move with MoveToPosition, MoveNext,
 * MovePrevious and Reset, while IsAtBeginning and IsAtEnd bound navigation.
 */
using System;
using System.Collections.Generic;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.Timeline;

namespace CameraCompanion.Recordings.Playback.Scheduling
{
    public interface ISchedule
    {
        CameraId CameraId { get; }

        /// <summary>
        /// Get the search interval for the scheduled recordings.
        /// </summary>
        DateTimeInterval SearchInterval { get; }

        IList<RecordingClip> TimelineClips { get; }

        bool IsAtBeginning { get; }
        bool IsAtEnd { get; }
        RecordingClip CurrentRecordingClip { get; }
        RecordingClip CurrentLowQualityClip { get; }
        DateTime CurrentScheduledStartTime { get; }
        DateTime CurrentScheduledStopTime { get; }

        bool IsPlayingCurrentRecording { get; set; }

        void MoveToPosition(DateTime position);
        void MoveNext();
        void MovePrevious();
        void Reset();
        /// <summary>
        /// Checks a position against the current recording only, or against every recording in the
        /// schedule.
        /// </summary>
        bool IsPositionWithinCurrentRecording(DateTime position);
        bool IsPositionWithinAnyRecording(DateTime position);
        IEnumerable<RecordingClip> GetHighRecordingsWithinInterval(DateTimeInterval interval);
        RecordingClip GetLowRecordingClipForPosition(DateTime position);
    }
}
