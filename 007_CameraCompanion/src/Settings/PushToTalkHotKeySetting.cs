/*
 * Read-only application string naming the push-to-talk hot key, set to "T".
 */
using CameraCompanion.LiveView.Private.TwoWayAudio;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class PushToTalkHotKeySetting : ApplicationReadOnlySetting<string>, IPushToTalkHotKeySetting
    {
        public PushToTalkHotKeySetting() : base("T")
        {
        }
    }
}
