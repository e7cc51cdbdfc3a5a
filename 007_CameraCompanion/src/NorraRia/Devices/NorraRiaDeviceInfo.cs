using NorraRia.Common;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Devices.ProductInfo;
using TiltOrientation = CameraCompanion.Cameras.TiltOrientations.TiltOrientation;
using Common;

namespace CameraCompanion.NorraRia.Devices
{
    /// <summary>
    /// Class containing information about an NorraRia device.
    /// </summary>
    public class NorraRiaDeviceInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NorraRiaDeviceInfo"/> class.
        /// </summary>
        /// <param name="id">The device id.</param>
        /// <param name="serialNumber">The device serial number.</param>
        /// <param name="agentId">The device agent id.</param>
        /// <param name="name">The device name.</param>
        /// <param name="address">The device address.</param>
        /// <param name="model">The device model.</param>
        /// <param name="firmwareVersion">The device firmware version.</param>
        /// <param name="folderId">The device folder id.</param>
        /// <param name="videoSourceProvider">The device video source provider.</param>
        /// <param name="recordedVideoProvider">The device recorded video provider.</param>
        /// <param name="videoSourceCount">The device video source count.</param>
        /// <param name="certificateThumbprint">The certificate thumbprint.</param>
        /// <param name="tiltOrientation">Horizontal camera tilt, if applicable.</param>
        /// <param name="initialNetworkStatus">The device initial network status.</param>
        /// <param name="productType">The device product type.</param>
        /// <param name="maintenanceOperationStatus">Current maintenance operation status, if applicable.</param>
        public NorraRiaDeviceInfo(string id, SerialNumber serialNumber, string agentId, string name,
            string address, string model, string firmwareVersion, string folderId,
            string videoSourceProvider, string recordedVideoProvider, int? videoSourceCount,
            string certificateThumbprint, TiltOrientation? tiltOrientation,
            NetworkStatus initialNetworkStatus, ProductType productType, MaintenanceOperationStatus maintenanceOperationStatus)
        {
            // Id, serial number, agent id and name must be non-blank; the other fields may be null
            // or empty.
            Parameter.RequiresNotNullOrWhiteSpace(id);
            Parameter.RequiresNotNullOrWhiteSpace((string)serialNumber);
            Parameter.RequiresNotNullOrWhiteSpace(agentId);
            Parameter.RequiresNotNullOrWhiteSpace(name);
            Id = id;
            SerialNumber = serialNumber;
            AgentId = agentId;
            Name = name;
            Address = address;
            Model = model;
            FirmwareVersion = firmwareVersion;
            FolderId = folderId;
            VideoSourceProvider = videoSourceProvider;
            RecordedVideoProvider = recordedVideoProvider;
            VideoSourceCount = videoSourceCount;
            TiltOrientation = tiltOrientation;
            CertificateThumbprint = certificateThumbprint;
            InitialNetworkStatus = initialNetworkStatus;
            ProductType = productType;
            MaintenanceOperationStatus = maintenanceOperationStatus;
        }

        /// <summary>Gets the device id.</summary>
        public string Id { get; }

        /// <summary>Gets the camera serial number.</summary>
        public SerialNumber SerialNumber { get; }

        /// <summary>Gets the agent id.</summary>
        public string AgentId { get; }

        /// <summary>Gets the device name.</summary>
        public string Name { get; }

        /// <summary>Gets the device url.</summary>
        public string Address { get; }

        /// <summary>Gets the product model.</summary>
        public string Model { get; }

        /// <summary>Gets the current firmware version.</summary>
        public string FirmwareVersion { get; }

        /// <summary>Gets the folder id.</summary>
        public string FolderId { get; }

        /// <summary>Gets the video source providers.</summary>
        public string VideoSourceProvider { get; }

        /// <summary>Gets the recorded video provider.</summary>
        public string RecordedVideoProvider { get; }

        /// <summary>Gets the video source count.</summary>
        public int? VideoSourceCount { get; }

        /// <summary>Gets the certificate thumbprint.</summary>
        public string CertificateThumbprint { get; }

        /// <summary>Gets the orientation of the camera mount.</summary>
        public TiltOrientation? TiltOrientation { get; }

        /// <summary>Gets the network status as reported from NorraRia.</summary>
        public NetworkStatus InitialNetworkStatus { get; }

        /// <summary>Gets the product type.</summary>
        public ProductType ProductType { get; }

        /// <summary>Gets the maintenance operation status if applicable.</summary>
        public MaintenanceOperationStatus MaintenanceOperationStatus { get; }

        /// <summary>
        /// Method for creating a new <see cref="NorraRiaDeviceInfo"/> with some optional changes.
        /// </summary>
        /// <param name="name">Updated device name (Optional).</param>
        /// <param name="certificateThumbprint">Updated certificate thumbprint (Optional).</param>
        /// <returns>The new <see cref="NorraRiaDeviceInfo"/>.</returns>
        public NorraRiaDeviceInfo With(With<string> name = default,
                                          With<string> certificateThumbprint = default)
            => new NorraRiaDeviceInfo(Id, SerialNumber, AgentId, name.Or(Name),
                Address, Model, FirmwareVersion, FolderId, VideoSourceProvider,
                RecordedVideoProvider, VideoSourceCount,
                certificateThumbprint.Or(CertificateThumbprint),
                TiltOrientation, InitialNetworkStatus, ProductType, MaintenanceOperationStatus);

        /// <summary>
        /// Returns true if the given object and this instance are
        /// the same type and represent the same value, false otherwise.
        /// </summary>
        /// <param name="obj">The object to compare with.</param>
        /// <returns>True if the given object and this instance are
        /// the same type and represent the same value, false otherwise</returns>
        public override bool Equals(object obj)
        {
            // Identity rests on the serial number alone, so two infos with different names or
            // agents are equal when their serials match.
            return obj is NorraRiaDeviceInfo other && SerialNumber == other.SerialNumber;
        }

        /// <summary>
        /// Gets the hash code of the serial number.
        /// </summary>
        /// <returns>The hash code of the serial number</returns>
        public override int GetHashCode()
        {
            // Hashes only the serial number, consistent with Equals, so sets and dictionaries key
            // devices by serial.
            return SerialNumber.GetHashCode();
        }
    }
}
