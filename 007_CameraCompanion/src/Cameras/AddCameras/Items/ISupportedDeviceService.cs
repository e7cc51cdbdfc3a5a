using CameraCompanion.Devices.ProductInfo;
using Common;

namespace CameraCompanion.Cameras.AddCameras.Items
{
    internal interface ISupportedDeviceService
    {
        bool IsSupported(SerialNumber serialNumber, ProductType productType, string firmwareVersion, string highestAvailableFirmwareVersion);
    }
}
