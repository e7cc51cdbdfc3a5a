/*
 * Boolean application setting behind IFirmwareUpgradeButtonVisibleSetting, with false passed to
 * the base as its default value.
 */
using Common.Settings;

namespace CameraCompanion.Configuration.Private
{
    internal class FirmwareUpgradeButtonVisibleSetting : ApplicationSetting<bool>, IFirmwareUpgradeButtonVisibleSetting
    {
        public FirmwareUpgradeButtonVisibleSetting() : base(false)
        {
        }
    }
}
