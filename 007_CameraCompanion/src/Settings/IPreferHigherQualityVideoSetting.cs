using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Per-user preference for higher quality playback.
    /// </summary>
    internal interface IPreferHigherQualityVideoSetting : IReadWriteSetting<bool>
    {
    }
}
