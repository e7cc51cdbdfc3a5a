/*
 * Connection states of a device. Unknown comes first, so it is the default value.
 */
namespace CameraCompanion.Devices.DeviceConnection
{
    public enum ConnectionStatus
    {
        Unknown,
        Ok,
        NoContact,
        InvalidCredentials
    }
}
