using Common.Settings;

namespace CameraCompanion.LiveView.FullScreen.Private
{
    internal interface IFullScreenOverlaySetting : IReadWriteSetting<bool>
    {
    }
}
