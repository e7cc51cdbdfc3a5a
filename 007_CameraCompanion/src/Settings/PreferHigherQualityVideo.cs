/*
 * Per-user flag for preferring higher-quality video in recordings playback, starting as true.
 */
using CameraCompanion.Recordings.Playback;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class PreferHigherQualityVideo : UserSetting<bool>, IPreferHigherQualityVideoSetting
    {
        public PreferHigherQualityVideo() : base(true)
        {
        }
    }
}
