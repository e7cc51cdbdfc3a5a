using Common.Settings;

namespace CameraCompanion.LiveView.FullScreen
{
    internal interface IStartInFullScreenSetting : IReadWriteSetting<bool>
    {
    }
}
