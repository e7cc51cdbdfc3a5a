/*
 * Gives DeviceAttributes for a product type, keyed either by serial number or by a Device object
 * already at hand.
 */
using System.Threading.Tasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;
using Common;

namespace CameraCompanion.Devices.Attributes
{
    internal interface IDeviceAttributesStore
    {
        Task<DeviceAttributes> GetAttributesAsync(SerialNumber serialNumber, ProductType productType);

        Task<DeviceAttributes> GetAttributesAsync(Device device, ProductType productType);
    }
}
