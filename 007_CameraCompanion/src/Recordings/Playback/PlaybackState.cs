/*
 * Transport state of playback: stopped, playing or paused.
 */
namespace CameraCompanion.Recordings.Playback
{
    public enum PlaybackState
    {
        Stopped,
        Playing,
        Paused
    }
}
