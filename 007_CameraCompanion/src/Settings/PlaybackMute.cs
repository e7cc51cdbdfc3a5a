/*
 * Per-user mute flag for recording playback audio, starting unmuted (false).
 */
using CameraCompanion.Recordings.Private.Audio;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class PlaybackMute : UserSetting<bool>, IPlaybackMuteSetting
    {
        public PlaybackMute() : base(false)
        {
        }
    }
}
