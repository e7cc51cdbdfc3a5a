/*
 * A time slice of one recording, from ClipStartTime to ClipStopTime. The recording's id, category
 * and full start and stop times are exposed through this slice, so callers can compare the slice
 * with the whole recording.
 */
using System;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Recordings.Playback.Scheduling
{
    public class RecordingClip
    {
        private readonly Recording recording;

        public RecordingClip(Recording recording, DateTime clipStartTime, DateTime clipStopTime)
        {
            Parameter.RequiresNotNull(recording, "recording");
            // Equal start and stop times are allowed and give a zero-length clip.
            Parameter.Requires(clipStartTime <= clipStopTime, "clipStopTime < clipStartTime. Start: {0:HH:mm:ss.fffffff}, Stop: {1:HH:mm:ss.fffffff}", clipStartTime, clipStopTime);

            this.recording = recording;
            ClipStartTime = clipStartTime;
            ClipStopTime = clipStopTime;
        }

        public Recording Recording
        {
            get { return recording; }
        }

        public string RecordingId
        {
            get { return recording.RecordingId; }
        }

        public RecordingCategory RecordingCategory
        {
            get { return recording.RecordingCategory; }
        }

        public DateTime RecordingStartTime
        {
            get { return recording.StartTime; }
        }

        public DateTime RecordingStopTime
        {
            get { return recording.StopTime; }
        }

        public TimeSpan ClipLength
        {
            // Example: 10:00:00 to 10:00:30 gives 30 seconds. The constructor check keeps this
            // from being negative.
            get { return ClipStopTime - ClipStartTime; }
        }

        public DateTime ClipStartTime { get; private set; }
        public DateTime ClipStopTime { get; private set; }
    }
}
