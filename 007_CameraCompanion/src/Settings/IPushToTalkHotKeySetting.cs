using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Read-only hot key for push to talk.
    /// </summary>
    internal interface IPushToTalkHotKeySetting : IReadSetting<string>
    {
    }
}
