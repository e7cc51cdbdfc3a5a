/*
 * Maps a device serial number to its product type, synchronously.
 */
using CameraCompanion.Devices.ProductInfo;
using Common;

namespace CameraCompanion.Devices
{
    internal interface IProductTypeService
    {
        ProductType Get(SerialNumber serialNumber);
    }
}
