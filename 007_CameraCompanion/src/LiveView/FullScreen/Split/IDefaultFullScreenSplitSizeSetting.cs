using Common.Settings;

namespace CameraCompanion.LiveView.FullScreen.Split
{
    internal interface IDefaultFullScreenSplitSizeSetting : IReadWriteSetting<uint[]>
    {
    }
}
