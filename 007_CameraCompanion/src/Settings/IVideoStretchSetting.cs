using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Per-user choice to stretch video.
    /// </summary>
    internal interface IVideoStretchSetting : IReadWriteSetting<bool>
    {
    }
}
