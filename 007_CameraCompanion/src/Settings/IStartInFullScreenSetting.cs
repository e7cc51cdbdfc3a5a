using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Per user and site choice to start in full screen.
    /// </summary>
    internal interface IStartInFullScreenSetting : IReadWriteSetting<bool>
    {
    }
}
