/*
 * Immutable bundle of the device a stream profile lives on, that device's product type, the camera
 * and the camera's product type. Only the device and the camera are null-checked. ToString yields
 * e.g. "serial:sourceIndex:productType on device:deviceProductType".
 */
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Text;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.Media.StreamProfiles
{
    public class StreamProfileParameters
    {
        public StreamProfileParameters(Device onDevice, ProductType onDeviceProductType, Camera camera, ProductType productType)
        {
            Parameter.RequiresNotNull(onDevice);
            Parameter.RequiresNotNull(camera);

            OnDevice = onDevice;
            OnDeviceProductType = onDeviceProductType;
            Camera = camera;
            ProductType = productType;
        }

        public Device OnDevice { get; }

        public ProductType OnDeviceProductType { get; }

        public Camera Camera { get; }

        public ProductType ProductType { get; }

        public override string ToString() => Txt.I($"{Camera.SerialNumber}:{Camera.VideoSourceIndex}:{ProductType} on {OnDevice}:{OnDeviceProductType}");
    }
}
