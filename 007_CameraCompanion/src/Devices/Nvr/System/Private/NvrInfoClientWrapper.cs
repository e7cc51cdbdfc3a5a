/*
 * Reads NVR information through the info client after turning either a Device, or a connection and
 * credentials pair, into the device form that client takes. Each method converts first and then
 * makes one client call. The capabilities method also asks apiService whether disk-management is
 * available, and adds that flag to the client's device count and storage capacity.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;
using Telvonex.Vapix.Nvr.Info;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Api;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using Parameter = Telvonex.Core.Contracts.Parameter;

namespace CameraCompanion.Devices.Nvr.System.Private
{
    internal class NvrInfoClientWrapper : INvrInfoClientWrapper
    {
        private const string DiskManagementApiName = "disk-management";

        private readonly IInfoClient infoClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;
        private readonly IToNonCloudBridgeVapixDeviceConverter toNonCloudBridgeVapixDeviceConverter;
        private readonly IApiService apiService;

        public NvrInfoClientWrapper(
            IInfoClient infoClient,
            IToVapixDeviceConverter toVapixDeviceConverter,
            IToNonCloudBridgeVapixDeviceConverter toNonCloudBridgeVapixDeviceConverter,
            IApiService apiService)
        {
            this.infoClient = infoClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
            this.toNonCloudBridgeVapixDeviceConverter = toNonCloudBridgeVapixDeviceConverter;
            this.apiService = apiService;
        }

        public async Task<NvrCapabilitiesInfo> GetCapabilitiesAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            // ConfigureAwait(false) lets the rest of each method run without returning to the
            // caller's synchronization context.
            var capabilities = await infoClient.GetCapabilitiesAsync(vapixDevice, ct).ConfigureAwait(false);

            // The API check runs only after the capabilities call has finished, so a failure there
            // means the check is never made.
            var hasDiskManagementApi = await apiService.IsApiAvailableAsync(device, DiskManagementApiName, ct).ConfigureAwait(false);

            // Only the device count and storage capacity come from the client; the third value is
            // the result of the API check.
            return new NvrCapabilitiesInfo(
                capabilities.MaxDevices,
                capabilities.StorageCapacityInMB,
                hasDiskManagementApi);
        }

        public async Task<string> GetHardwareIdAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            return await infoClient.GetHardwareIdAsync(vapixDevice, ct).ConfigureAwait(false);
        }

        public async Task<string> GetFirmwareVersionAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            return await infoClient.GetFirmwareVersionAsync(vapixDevice, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// This overload builds the device with the non-cloud-bridge converter from connection
        /// details and credentials, so no Device is needed to read firmware.
        /// </summary>
        public async Task<string> GetFirmwareVersionAsync(ConnectionInfo connectionInfo, NetworkCredential credentials, CancellationToken ct)
        {
            Parameter.RequiresNotNull(connectionInfo);
            Parameter.RequiresNotNull(credentials);

            var vapixDevice = toNonCloudBridgeVapixDeviceConverter.ToVapixDevice(connectionInfo, credentials);
            return await infoClient.GetFirmwareVersionAsync(vapixDevice, ct).ConfigureAwait(false);
        }
    }
}
