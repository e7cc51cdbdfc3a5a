/*
 * Adds the push-to-talk hot key to telemetry data under a fixed label and returns the result of
 * Add so calls can be chained.
 */
using Common.Telemetry;

namespace CameraCompanion.LiveView.Private.TwoWayAudio
{
    internal static class TwoWayAudioTrackExtensions
    {
        private const string PushToTalkHoyKey = "Push to Talk hot key";

        public static TrackData AddPushToTalkHotKey(this TrackData trackData, string hotKey)
        {
            return trackData.Add(PushToTalkHoyKey, hotKey);
        }
    }
}
