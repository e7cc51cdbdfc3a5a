using CameraCompanion.Devices;
using Common;
using Telvonex.Vapix;

namespace CameraCompanion.Cameras
{
    /// <summary>
    /// Turns a device or camera of the session into the address, port, scheme and credentials the
    /// Vapix clients reach it by (through the cloud bridge when the device has one).
    /// </summary>
    public interface IToVapixDeviceConverter
    {
        VapixDevice ToVapixDevice(Device device);

        VapixVideoSource ToVapixVideoSource(Camera camera);

        VapixVideoSource ToVapixVideoSource(SerialNumber serialNumber, uint videoSourceIndex);
    }
}
