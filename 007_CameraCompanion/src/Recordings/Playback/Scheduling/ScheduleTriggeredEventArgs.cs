/*
 * Describes one schedule event for a camera. Either it is StartPlayback carrying a clip pair and a
 * start position, or it is some other trigger without clips. The two constructors enforce which
 * data go with which trigger, and the properties are only ever set in them.
 */
using System;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.Playback.Scheduling
{
    public class ScheduleTriggeredEventArgs : EventArgs
    {
        /// <summary>
        /// For non-playback triggers; the clips stay null and PlaybackStart stays
        /// default(DateTime). StartPlayback is rejected here so that a playback event always has a
        /// clip.
        /// </summary>
        public ScheduleTriggeredEventArgs(CameraId cameraId, bool isContinuation, ScheduleTrigger scheduleTrigger)
        {
            Parameter.Requires(cameraId != default(CameraId), "Must specify camera id.");
            Parameter.Requires(scheduleTrigger != ScheduleTrigger.StartPlayback,
                                "This constructor may not be used with ScheduleTrigger.StartPlayback.");

            CameraId = cameraId;
            IsContinuation = isContinuation;
            Trigger = scheduleTrigger;
        }

        public ScheduleTriggeredEventArgs(CameraId cameraId, bool isContinuation, RecordingClip recordingClip, RecordingClip lowQualityClip, DateTime playbackStart)
        {
            Parameter.Requires(cameraId != default(CameraId), "Must specify camera id.");
            Parameter.RequiresNotNull(recordingClip, nameof(recordingClip));
            // Inclusive at both ends: for a clip 10:00–10:05, both 10:00 and 10:05 are accepted.
            Parameter.Requires(recordingClip.ClipStartTime <= playbackStart && playbackStart <= recordingClip.ClipStopTime,
                                $"{nameof(playbackStart)} must be within interval {recordingClip.ClipStartTime:yyyy-MM-dd HH:mm:ss.fffffff} - " +
                                $"{recordingClip.ClipStopTime:yyyy-MM-dd HH:mm:ss.fffffff}. Actual: {playbackStart:yyyy-MM-dd HH:mm:ss.fffffff}.");

            CameraId = cameraId;
            IsContinuation = isContinuation;
            Trigger = ScheduleTrigger.StartPlayback;
            RecordingClip = recordingClip;
            // Not checked, so it may be null.
            LowQualityClip = lowQualityClip;
            PlaybackStart = playbackStart;
        }

        public CameraId CameraId { get; private set; }

        public ScheduleTrigger Trigger { get; private set; }

        public RecordingClip RecordingClip { get; private set; }

        public RecordingClip LowQualityClip { get; private set; }

        public DateTime PlaybackStart { get; private set; }

        /// <summary>
        /// In the service shown, only StartPendingRecordings passes true.
        /// </summary>
        public bool IsContinuation { get; private set; }
    }
}
