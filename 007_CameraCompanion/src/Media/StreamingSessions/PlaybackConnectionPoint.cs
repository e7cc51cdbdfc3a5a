using System;
using CameraCompanion.Media.Streaming;

namespace CameraCompanion.Media.StreamingSessions
{
    /// <summary>
    /// A recorded video: the recording to play, the frame rate limit of the current speed and the
    /// recording's own frame rate.
    /// </summary>
    public class PlaybackConnectionPoint : ConnectionPoint
    {
        public PlaybackConnectionPoint(
            MediaServerInformation mediaServerInformation,
            Guid identifier,
            Action<VideoInformation> videoInfoAction,
            PlaybackConfiguration playbackConfiguration,
            double frameRateLimit,
            float recordingFrameRate)
            : base(mediaServerInformation, identifier, videoInfoAction)
        {
            this.PlaybackConfiguration = playbackConfiguration;
            this.FrameRateLimit = frameRateLimit;
            this.RecordingFrameRate = recordingFrameRate;
        }

        public PlaybackConfiguration PlaybackConfiguration { get; }

        public double FrameRateLimit { get; set; }

        public float RecordingFrameRate { get; }
    }
}
