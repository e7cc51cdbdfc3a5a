using Common.Settings;

namespace CameraCompanion.LiveView.FullScreen
{
    internal interface IVideoStretchSetting : IReadWriteSetting<bool>
    {
    }
}
