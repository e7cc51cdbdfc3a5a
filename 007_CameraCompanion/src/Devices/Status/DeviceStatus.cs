/*
 * Device health states; Ok is zero, so default values read Ok.
 */
namespace CameraCompanion.Devices.Status
{
    public enum DeviceStatus
    {
        Ok,
        InMaintenance,
        NoContact,
        Unknown
    }
}
