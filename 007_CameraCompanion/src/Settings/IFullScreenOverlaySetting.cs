using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Controls whether the full screen overlay is shown.
    /// </summary>
    internal interface IFullScreenOverlaySetting : IReadWriteSetting<bool>
    {
    }
}
