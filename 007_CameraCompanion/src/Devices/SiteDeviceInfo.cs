/*
 * Name, serial number and product type of one device in a site, with the serial number and name
 * checked on construction.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.Devices.ProductInfo;
using Common;

namespace CameraCompanion.Devices
{
    public class SiteDeviceInfo
    {
        public SiteDeviceInfo(SerialNumber serialNumber, string name, ProductType productType)
        {
            // The serial number is cast to string for the check, so it must not be null or blank,
            // while the name only has to be non-null.
            Parameter.RequiresNotNullOrWhiteSpace((string)serialNumber);
            Parameter.RequiresNotNull(name);
            SerialNumber = serialNumber;
            Name = name;
            ProductType = productType;
        }

        public SerialNumber SerialNumber
        {
            get;
        }

        public string Name
        {
            get;
        }

        public ProductType ProductType
        {
            get;
        }
    }
}
