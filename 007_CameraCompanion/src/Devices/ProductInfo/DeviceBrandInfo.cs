/*
 * Brand and product identity of a device, read from JSON with Newtonsoft. Brand, ProdFullName,
 * ProdShortName and ProdNbr must be present and non-null, otherwise deserialization throws.
 * ProdType is optional and is parsed from its text.
 */
using Newtonsoft.Json;

namespace CameraCompanion.Devices.ProductInfo
{
    public class DeviceBrandInfo
    {
        /// <summary>
        /// The properties have no setters, so Newtonsoft builds instances through this constructor.
        /// </summary>
        public DeviceBrandInfo(
            string brand,
            string productFullName,
            string productShortName,
            string productNumber,
            ProductType productType)
        {
            Brand = brand;
            ProductFullName = productFullName;
            ProductShortName = productShortName;
            ProductNumber = productNumber;
            ProductType = productType;
        }

        [JsonProperty("Brand", Required = Required.Always)]
        public string Brand { get; }

        [JsonProperty("ProdFullName", Required = Required.Always)]
        public string ProductFullName { get; }

        [JsonProperty("ProdShortName", Required = Required.Always)]
        public string ProductShortName { get; }

        [JsonProperty("ProdNbr", Required = Required.Always)]
        public string ProductNumber { get; }

        /// <summary>
        /// A present ProdType string goes through ProductTypeParser, so unrecognized text becomes
        /// Camera.
        /// </summary>
        [JsonProperty("ProdType"), JsonConverter(typeof(ProductTypeConverter))]
        public ProductType ProductType { get; }
    }
}
