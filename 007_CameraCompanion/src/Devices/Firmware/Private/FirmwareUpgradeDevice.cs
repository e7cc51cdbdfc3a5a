/*
 * Immutable record of one device with an upgrade available: its serial number, model name and
 * product type, set once in the constructor.
 */
namespace CameraCompanion.Devices.Firmware.Private
{
    using CameraCompanion.Devices.ProductInfo;
    using global::Common;

    internal class FirmwareUpgradeDevice
    {
        public FirmwareUpgradeDevice(SerialNumber serialNumber, string modelName, ProductType productType)
        {
            this.SerialNumber = serialNumber;
            this.ModelName = modelName;
            this.ProductType = productType;
        }

        public SerialNumber SerialNumber { get; }
        public string ModelName { get; }
        public ProductType ProductType { get; }
    }
}
