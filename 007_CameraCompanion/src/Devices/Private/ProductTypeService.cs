/*
 * Reports the product type of a session device by serial number, falling back to
 * ProductType.Unknown when the device is not in the session.
 */
using System.Runtime.CompilerServices;
using Telvonex.Core.Contracts;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.Devices.Private
{
    internal class ProductTypeService : IProductTypeService
    {
        private readonly IDeviceService deviceService;

        public ProductTypeService(IDeviceService deviceService)
        {
            this.deviceService = deviceService;
        }

        public ProductType Get(global::Common.SerialNumber serialNumber)
        {
            // Null or blank serial numbers are rejected before any lookup.
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            if(deviceService.TryGetDevice(serialNumber, out var device))
            {
                return device.ProductType;
            }
            return ProductType.Unknown;
        }
    }
}
