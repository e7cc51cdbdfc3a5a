/*
 * Read-only application flag for HDMI configuration, starting as true.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class ConfigureHdmiSetting : ApplicationReadOnlySetting<bool>, IConfigureHdmiSetting
    {
        public ConfigureHdmiSetting() : base(true)
        {
        }
    }
}
