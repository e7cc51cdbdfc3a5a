using Common.Settings;

namespace CameraCompanion.Recordings.Playback
{
    internal interface IPreferHigherQualityVideoSetting : IReadWriteSetting<bool>
    {
    }
}
