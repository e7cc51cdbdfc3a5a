/*
 * Per-user playback volume as an integer, starting at 75.
 */
using CameraCompanion.Recordings.Private.Audio;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class PlaybackVolume : UserSetting<int>, IPlaybackVolumeSetting
    {
        public PlaybackVolume() : base(75)
        {
        }
    }
}
