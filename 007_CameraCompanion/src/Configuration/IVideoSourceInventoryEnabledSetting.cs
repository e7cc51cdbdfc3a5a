using Common.Settings;

namespace CameraCompanion.Configuration
{
    /// <summary>
    /// Whether the video source inventory is on.
    /// </summary>
    internal interface IVideoSourceInventoryEnabledSetting : IReadWriteSetting<bool>
    {
    }
}
