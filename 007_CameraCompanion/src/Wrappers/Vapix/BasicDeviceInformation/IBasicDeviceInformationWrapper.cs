/*
 * Defines a read-only set of a device's identity, hardware and firmware properties. A client
 * fetches it either for a known Device or for a ConnectionInfo with an explicit NetworkCredential.
 */
namespace CameraCompanion.Wrappers.Vapix.BasicDeviceInformation
{
    using Telvonex.Firmware;
    using FirmwareInfo = Telvonex.Firmware.FirmwareInfo;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Devices.ProductInfo;
    using global::Common;
    using System;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Every property is get-only. HardwareId, WebUrl, SerialNumber and ProductType are typed, and
    /// the other ten, including Architecture and BuildDate, are strings.
    /// </summary>
    public interface IBasicDeviceInformation
    {
        string Architecture { get; }
        FirmwareInfo.HardwareId HardwareId { get; }
        string ProductVariant { get; }
        Uri WebUrl { get; }
        string ProductNumber { get; }
        SerialNumber SerialNumber { get; }
        string Brand { get; }
        string SystemOnChipSerialNumber { get; }
        string SystemOnChip { get; }
        string BuildDate { get; }
        string ProductShortName { get; }
        string FirmwareVersion { get; }
        string ProductFullName { get; }
        ProductType ProductType { get; }
    }

    public interface IBasicDeviceInformationClientWrapper
    {
        Task<IBasicDeviceInformation> GetAllPropertiesAsync(Device device, CancellationToken ct);
        /// <summary>
        /// This overload needs no Device, so it can query a device reached only through its
        /// connection info and credentials.
        /// </summary>
        Task<IBasicDeviceInformation> GetAllPropertiesAsync(ConnectionInfo connectionInfo, NetworkCredential credentials, CancellationToken ct);
    }
}
