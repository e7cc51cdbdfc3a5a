using Common.Settings;

namespace CameraCompanion.LiveView.Private.TwoWayAudio
{
    internal interface IPushToTalkHotKeySetting : IReadSetting<string>
    {
    }
}
