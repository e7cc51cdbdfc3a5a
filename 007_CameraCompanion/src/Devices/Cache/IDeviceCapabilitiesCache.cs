/*
 * Returns the DeviceCapabilities of the device with a given serial number, asynchronously.
 */
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Devices.Cache
{
    internal interface IDeviceCapabilitiesCache
    {
        Task<DeviceCapabilities> GetDeviceCapabilitiesAsync(SerialNumber serialNumber);
    }
}
