/*
 * Declares marking track data as playing, and a Reset for that state.
 */
using Common.Telemetry;

namespace CameraCompanion.Media.Video
{
    internal interface IMainVideoTracker
    {
        void SetPlaying(TrackData trackData);

        void Reset();
    }
}
