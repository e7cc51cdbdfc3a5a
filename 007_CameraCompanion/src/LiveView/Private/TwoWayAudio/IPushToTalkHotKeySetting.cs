/*
 * A read-only string setting holding the push-to-talk hot key.
 */
using Common.Settings;

namespace CameraCompanion.LiveView.Private.TwoWayAudio
{
    internal interface IPushToTalkHotKeySetting : IReadSetting<string>
    {
    }
}
