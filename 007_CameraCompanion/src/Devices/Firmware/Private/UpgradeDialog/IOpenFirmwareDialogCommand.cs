/*
 * Declares no members; implementations are known by this type alone.
 */
namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal interface IOpenFirmwareDialogCommand
    {
    }
}
