/*
 * Implements ICloudBridgeService for the [Offline] variant with no work behind any call:
 * configuration and token updates report success, the device list is empty, and adding, deleting
 * and removing all devices complete at once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Common.DependencyInjection;
using Common.Extensions;

namespace CameraCompanion.NorraRia.CloudBridge.Private
{
    [Offline]
    internal class OfflineCloudBridgeService : ICloudBridgeService
    {
        public Task<bool> ConfigureCloudBridgeAsync(CancellationToken ct)
        {
            return Task.FromResult(true);
        }

        public Task<IReadOnlyList<CloudBridgeDevice>> GetDeviceConfigurationsAsync(CancellationToken ct)
        {
            return Task.FromResult(Enumerable.Empty<CloudBridgeDevice>().ToReadOnlyList());
        }

        public Task AddDeviceAsync(string agentId, SerialNumber serialNumber, string deviceId, string folderId, CancellationToken ct)
        {
            // The completed task carries a null NetworkCredential, but the signature exposes it
            // only as a plain Task, so callers cannot read that value.
            return Task.FromResult((NetworkCredential)null);
        }

        public Task DeleteDeviceAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            return Task.CompletedTask;
        }

        public Task RemoveAllDevicesAsync(CancellationToken ct)
        {
            return Task.CompletedTask;
        }
        
        public Task<bool> UpdateAccessTokenAsync(string accessToken, CancellationToken ct)
        {
            return Task.FromResult(true);
        }
    }
}
