/*
 * Turns one camera's found recordings and the searched interval into scheduled recording clips for
 * playback.
 */
using System.Collections.Generic;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.Timeline;

namespace CameraCompanion.Recordings.Playback.Scheduling
{
    public interface IRecordingScheduler
    {
        ScheduledRecordingClips ScheduleRecordings(
            CameraId cameraId,
            IEnumerable<Recording> recordings,
            DateTimeInterval searchInterval);
    }
}
