/*
 * Wraps cloud bridge calls: configuring the bridge with two service addresses, reading, adding and
 * deleting per-device configuration, and updating the access token. Three calls return a bool;
 * adding a configuration returns a plain Task.
 */
namespace CameraCompanion.Wrappers.Connect.CloudBridge
{
    using CameraCompanion.NorraRia.CloudBridge;
    using global::Common;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    public interface ICloudBridgeClientWrapper
    {
        /// <summary>
        /// Unlike the other methods, this one takes the CancellationToken first.
        /// </summary>
        Task<bool> ConfigureCloudBridgeAsync(CancellationToken ct, string exchangeServerAddress, string vapixServiceAddress);
        Task<IReadOnlyList<CloudBridgeDevice>> GetDeviceConfigurationAsync(CancellationToken ct);
        Task AddDeviceConfigurationAsync(string agentId, SerialNumber serialNumber, string deviceId, string folderId, CancellationToken ct);
        Task<bool> DeleteDeviceConfigurationAsync(SerialNumber serialNumber, CancellationToken ct);
        Task<bool> UpdateAccessTokenAsync(string accessToken, CancellationToken ct);
    }
}
