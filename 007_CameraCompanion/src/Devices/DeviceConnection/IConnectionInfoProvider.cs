using Common;

namespace CameraCompanion.Devices.DeviceConnection
{
    /// <summary>
    /// Implemented by ConnectionInfoProvider.
    /// </summary>
    internal interface IConnectionInfoProvider
    {
        ConnectionInfo Create(SerialNumber serialNumber);
    }
}
