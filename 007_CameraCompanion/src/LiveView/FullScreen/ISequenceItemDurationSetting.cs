using Common.Settings;

namespace CameraCompanion.LiveView.FullScreen
{
    internal interface ISequenceItemDurationSetting : IReadWriteSetting<int>
    {
    }
}
