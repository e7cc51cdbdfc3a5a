/*
 * Carries a single flag, fixed at construction, saying whether a firmware upgrade may go ahead.
 */
namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal class FirmwareStatusNotification
    {
        internal FirmwareStatusNotification(bool isOkToUpgrade) => IsOkToUpgrade = isOkToUpgrade;

        public bool IsOkToUpgrade { get; }
    }
}
