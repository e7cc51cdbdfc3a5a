/*
 * Public operations against the cloud bridge API: setting its service and proxy addresses and
 * environment, reading, adding and deleting device configurations, and pushing a new access token,
 * each answered with a Response wrapper.
 */
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.CloudBridge.Configuration
{
    public interface ICloudBridgeClient
    {
        Task<Response> SetCloudBridgeConfigurationAsync(string exchangeServerAddress, string vapixServerAddress,
                                                        string proxyAddress, string connectEnvironment, CancellationToken ct);

        Task<Response<CloudBridgeDeviceConfigurationDto>> GetDeviceConfigurationAsync(CancellationToken ct);

        Task<Response> AddDeviceConfigurationAsync(DeviceConfigurationDto deviceConfiguration, CancellationToken ct);

        /// <summary>
        /// Devices are deleted by serial number here, not by a device id.
        /// </summary>
        Task<Response> DeleteDeviceConfigurationAsync(string serialNumber, CancellationToken ct);

        Task<Response> UpdateAccessTokenAsync(AccessTokenDto accessToken, CancellationToken ct);
    }
}
