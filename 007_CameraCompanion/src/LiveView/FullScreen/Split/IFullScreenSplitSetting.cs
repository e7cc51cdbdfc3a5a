using Common.Settings;

namespace CameraCompanion.LiveView.FullScreen.Split
{
    internal interface IFullScreenSplitSetting : IReadWriteSetting<SerializableList<SplitConfiguration>>
    {
    }
}
