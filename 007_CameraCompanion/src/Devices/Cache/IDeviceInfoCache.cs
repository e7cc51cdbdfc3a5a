/*
 * Returns DeviceInfo for a device, looked up either by serial number or from a Device object.
 */
using System.Threading.Tasks;
using CameraCompanion.Devices;
using Common;

namespace CameraCompanion.Devices.Cache
{
    internal interface IDeviceInfoCache
    {
        Task<DeviceInfo> GetDeviceInfoAsync(SerialNumber serialNumber);

        Task<DeviceInfo> GetDeviceInfoAsync(Device device);
    }
}
