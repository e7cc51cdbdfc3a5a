/*
 * A read-write boolean setting for the firmware upgrade button's visibility.
 */
using Common.Settings;

namespace CameraCompanion.Configuration.Private
{
    internal interface IFirmwareUpgradeButtonVisibleSetting : IReadWriteSetting<bool>
    {
    }
}
