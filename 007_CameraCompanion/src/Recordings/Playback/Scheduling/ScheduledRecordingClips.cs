/*
 * Holds one camera's search result: the interval searched plus three clip lists, for full quality,
 * low quality and the timeline. The constructor rejects a null interval or null lists but does not
 * check the camera id. The lists are kept as the references given, so changes the caller makes
 * later show through here.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.Timeline;

namespace CameraCompanion.Recordings.Playback.Scheduling
{
    public class ScheduledRecordingClips
    {
        public ScheduledRecordingClips(CameraId cameraId, DateTimeInterval searchInterval, IList<RecordingClip> recordingClips,
            IList<RecordingClip> lowQualityClips, IList<RecordingClip> timelineClips)
        {
            Parameter.RequiresNotNull(searchInterval, nameof(searchInterval));
            Parameter.RequiresNotNull(recordingClips, nameof(recordingClips));
            Parameter.RequiresNotNull(lowQualityClips, nameof(lowQualityClips));
            Parameter.RequiresNotNull(timelineClips, nameof(timelineClips));

            CameraId = cameraId;
            SearchInterval = searchInterval;
            RecordingClips = recordingClips;
            LowQualityClips = lowQualityClips;
            TimelineClips = timelineClips;
        }

        public CameraId CameraId { get; private set; }

        public DateTimeInterval SearchInterval { get; private set; }

        public IList<RecordingClip> RecordingClips { get; private set; }

        public IList<RecordingClip> LowQualityClips { get; private set; }

        public IList<RecordingClip> TimelineClips { get; private set; }
    }
}
