/*
 * Mediator message saying whether triggering one device's firmware upgrade succeeded.
 * FirmwareTriggeredStateService acts only on successful ones.
 */
using Common;
using Common.Mediating;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal class UpgradeTriggeredNotification : IMediatorData
    {
        public UpgradeTriggeredNotification(SerialNumber serialNumber, bool success)
        {
            SerialNumber = serialNumber;
            Success = success;
        }

        public SerialNumber SerialNumber { get; }

        public bool Success { get; }
    }
}
