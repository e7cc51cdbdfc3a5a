/*
 * A read-write boolean setting for whether firmware upgrade is enabled.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal interface IFirmwareUpgradeEnabledSetting : IReadWriteSetting<bool>
    {
    }
}
