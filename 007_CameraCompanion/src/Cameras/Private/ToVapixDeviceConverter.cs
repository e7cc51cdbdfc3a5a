/*
 * Turns a device or camera into the VAPIX objects used to reach it. It gets connection details and
 * credentials fresh on every call and keeps no state of its own.
 */
using CameraCompanion.Credentials;
using CameraCompanion.Devices;
using CameraCompanion.Devices.DeviceConnection;
using Common;
using Telvonex.Core.Contracts;
using Telvonex.Vapix;

namespace CameraCompanion.Cameras.Private
{
    /// <summary>
    /// Takes the device's current connection (the cloud bridge's local port when it has one, else
    /// its cached address) and the credentials kept for its serial number.
    /// </summary>
    internal class ToVapixDeviceConverter : IToVapixDeviceConverter
    {
        /// <summary>
        /// Gives the connection for a serial number.
        /// </summary>
        private readonly IConnectionInfoProvider connectionInfoProvider;
        private readonly INetworkCredentialsService networkCredentialsService;
        /// <summary>
        /// Builds the VapixDevice once the connection and credentials are known.
        /// </summary>
        private readonly IToNonCloudBridgeVapixDeviceConverter toNonCloudBridgeVapixDeviceConverter;

        public ToVapixDeviceConverter(
            IConnectionInfoProvider connectionInfoProvider,
            INetworkCredentialsService networkCredentialsService,
            IToNonCloudBridgeVapixDeviceConverter toNonCloudBridgeVapixDeviceConverter)
        {
            this.connectionInfoProvider = connectionInfoProvider;
            this.networkCredentialsService = networkCredentialsService;
            this.toNonCloudBridgeVapixDeviceConverter = toNonCloudBridgeVapixDeviceConverter;
        }

        /// <summary>
        /// Looks up the connection and credentials again on every call, so a later change to either
        /// shows in the next result.
        /// </summary>
        public VapixDevice ToVapixDevice(Device device)
        {
            Parameter.RequiresNotNull(device);

            var connectionInfo = this.connectionInfoProvider.Create(device.SerialNumber);
            // Keyed by serial number; the OrDefault lookup lets a device with no kept credentials
            // still be converted.
            var credentials = this.networkCredentialsService.GetCredentialsOrDefault(device.SerialNumber);
            return this.toNonCloudBridgeVapixDeviceConverter.ToVapixDevice(connectionInfo, credentials);
        }

        public VapixVideoSource ToVapixVideoSource(Camera camera)
        {
            Parameter.RequiresNotNull(camera);

            // Goes through the serial-number overload, so the camera's id plays no part.
            return this.ToVapixVideoSource(camera.SerialNumber, camera.VideoSourceIndex);
        }

        public VapixVideoSource ToVapixVideoSource(SerialNumber serialNumber, uint videoSourceIndex)
        {
            // Builds a new Device from the serial number and reuses ToVapixDevice. The index is
            // cast to int because VapixVideoSource takes an int.
            return new VapixVideoSource(this.ToVapixDevice(new Device(serialNumber)), (int)videoSourceIndex);
        }
    }
}
