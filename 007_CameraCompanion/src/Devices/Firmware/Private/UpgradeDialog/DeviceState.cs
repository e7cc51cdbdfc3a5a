/*
 * Three states a device can report in the firmware upgrade dialog.
 */
namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal enum DeviceState
    {
        Busy, 
        Ready,
        Inaccessible
    }
}
