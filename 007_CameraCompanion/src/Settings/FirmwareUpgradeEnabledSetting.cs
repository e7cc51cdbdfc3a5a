/*
 * Application-wide flag for whether firmware upgrades are enabled, starting as true.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class FirmwareUpgradeEnabledSetting : ApplicationSetting<bool>, IFirmwareUpgradeEnabledSetting
    {
        public FirmwareUpgradeEnabledSetting() : base(true)
        {
        }
    }
}
