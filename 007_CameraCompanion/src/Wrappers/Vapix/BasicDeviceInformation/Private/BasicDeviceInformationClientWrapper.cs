/*
 * Fetches a device's basic information over VAPIX and turns it into this application's own
 * immutable record. The two public entry points differ only in how they get the VAPIX device. A
 * known Device goes through the general converter, while raw connection details plus credentials
 * go through the non-cloud-bridge converter. Both then await the same internal step. That step
 * makes the one client call and maps the returned properties field by field into
 * BasicDeviceInformationParameters, deriving the hardware ID, serial number and product type along
 * the way.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Firmware.FirmwareInfo;
using Telvonex.Vapix.BasicDeviceInformation;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.Private;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.Wrappers.Vapix.BasicDeviceInformation.Private
{
    internal class BasicDeviceInformationClientWrapper : IBasicDeviceInformationClientWrapper
    {
        private readonly IBasicDeviceInformationClient basicDeviceInformationClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;
        /// <summary>
        /// Used only by the ConnectionInfo overload, for devices reached through connection details
        /// and credentials instead of a Device object.
        /// </summary>
        private readonly IToNonCloudBridgeVapixDeviceConverter toNonCloudBridgeVapixDeviceConverter;

        public BasicDeviceInformationClientWrapper(
            IBasicDeviceInformationClient basicDeviceInformationClient, IToVapixDeviceConverter toVapixDeviceConverter,
            IToNonCloudBridgeVapixDeviceConverter toNonCloudBridgeVapixDeviceConverter)
        {
            this.basicDeviceInformationClient = basicDeviceInformationClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
            this.toNonCloudBridgeVapixDeviceConverter = toNonCloudBridgeVapixDeviceConverter;
        }

        /// <summary>
        /// The device is checked before conversion, and the converted device is handed to the
        /// shared mapping step.
        /// </summary>
        public async Task<IBasicDeviceInformation> GetAllPropertiesAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            return await InternalGetPropertiesAsync(vapixDevice, ct);
        }

        /// <summary>
        /// Both arguments are checked before the non-cloud-bridge converter builds the VAPIX device
        /// from them.
        /// </summary>
        public async Task<IBasicDeviceInformation> GetAllPropertiesAsync(
            ConnectionInfo connectionInfo, NetworkCredential credentials, CancellationToken ct)
        {
            Parameter.RequiresNotNull(connectionInfo, nameof(connectionInfo));
            Parameter.RequiresNotNull(credentials, nameof(credentials));
            var vapixDevice = toNonCloudBridgeVapixDeviceConverter.ToVapixDevice(connectionInfo, credentials);
            return await InternalGetPropertiesAsync(vapixDevice, ct);
        }

        /// <summary>
        /// This is internal rather than private, so other code in the assembly can pass an already
        /// built VAPIX device straight in and get the same mapping.
        /// </summary>
        internal async Task<IBasicDeviceInformation> InternalGetPropertiesAsync(
            Telvonex.Vapix.VapixDevice vapixDevice, CancellationToken ct)
        {
            var basicDeviceInformationProperties =
                await basicDeviceInformationClient.GetAllPropertiesAsync(vapixDevice, ct);
            // Arguments are positional and must follow the constructor's order exactly. Most are
            // strings, so a swap would still compile. Three values are transformed rather than
            // copied. The hardware ID is resolved from both the product short name and the
            // reported hardware ID. The serial number goes through an explicit conversion to the
            // Common SerialNumber type. The product type text is parsed into a ProductType.
            return new BasicDeviceInformationParameters(
                   basicDeviceInformationProperties.Architecture,
                   new HardwareId(HardwareIdResolver.GetHardwareId(
                       basicDeviceInformationProperties.ProductShortName,
                       basicDeviceInformationProperties.HardwareId)),
                   basicDeviceInformationProperties.ProductVariant,
                   basicDeviceInformationProperties.WebUrl,
                   basicDeviceInformationProperties.ProductNumber,
                   (global::Common.SerialNumber)basicDeviceInformationProperties.SerialNumber,
                   basicDeviceInformationProperties.Brand,
                   basicDeviceInformationProperties.SystemOnChipSerialNumber,
                   basicDeviceInformationProperties.SystemOnChip,
                   basicDeviceInformationProperties.BuildDate,
                   basicDeviceInformationProperties.ProductShortName,
                   basicDeviceInformationProperties.FirmwareVersion,
                   basicDeviceInformationProperties.ProductFullName,
                   ProductTypeParser.Parse(basicDeviceInformationProperties.ProductType));
        }
    }

    /// <summary>
    /// Immutable snapshot of the mapped properties. The constructor stores each argument as given,
    /// without checks, and every value is exposed through a get-only property.
    /// </summary>
    internal class BasicDeviceInformationParameters : IBasicDeviceInformation
    {
        public BasicDeviceInformationParameters(
            string architecture, HardwareId hardwareId, string productVariant, Uri webUrl, string productNumber,
            global::Common.SerialNumber serialNumber, string brand, string systemOnChipSerialNumber, string systemOnChip,
            string buildDate, string productShortName, string firmwareVersion, string productFullName, ProductType productType)
        {
            Architecture = architecture;
            HardwareId = hardwareId;
            ProductVariant = productVariant;
            WebUrl = webUrl;
            ProductNumber = productNumber;
            SerialNumber = serialNumber;
            Brand = brand;
            SystemOnChipSerialNumber = systemOnChipSerialNumber;
            SystemOnChip = systemOnChip;
            BuildDate = buildDate;
            ProductShortName = productShortName;
            FirmwareVersion = firmwareVersion;
            ProductFullName = productFullName;
            ProductType = productType;
        }

        public string Architecture { get; }
        public HardwareId HardwareId { get; }
        public string ProductVariant { get; }
        public Uri WebUrl { get; }
        public string ProductNumber { get; }
        public global::Common.SerialNumber SerialNumber { get; }
        public string Brand { get; }
        public string SystemOnChipSerialNumber { get; }
        public string SystemOnChip { get; }
        public string BuildDate { get; }
        public string ProductShortName { get; }
        public string FirmwareVersion { get; }
        public string ProductFullName { get; }
        public ProductType ProductType { get; }
    }
}
