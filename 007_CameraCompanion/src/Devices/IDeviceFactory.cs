using Common;

namespace CameraCompanion.Devices
{
    /// <summary>
    /// Implemented by DeviceFactory.
    /// </summary>
    internal interface IDeviceFactory
    {
        Device Create(SerialNumber serialNumber);
    }
}
