using CameraCompanion.Devices;

namespace CameraCompanion.Configuration.Operations
{
    /// <summary>
    /// An operation run on a device; implemented by DeviceOperation.
    /// </summary>
    public interface IDeviceOperation : IOperation<Device>
    {
    }
}
