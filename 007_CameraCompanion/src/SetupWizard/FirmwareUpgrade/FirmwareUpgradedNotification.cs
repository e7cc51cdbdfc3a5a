/*
 * Mediator message announcing that the device with the given serial number has had its firmware
 * upgraded.
 */
namespace CameraCompanion.SetupWizard.FirmwareUpgrade;

using global::Common;
using global::Common.Mediating;

public class FirmwareUpgradedNotification : IMediatorData
{
    public FirmwareUpgradedNotification(SerialNumber serialNumber)
    {
        this.SerialNumber = serialNumber;
    }

    public SerialNumber SerialNumber { get; }
}
