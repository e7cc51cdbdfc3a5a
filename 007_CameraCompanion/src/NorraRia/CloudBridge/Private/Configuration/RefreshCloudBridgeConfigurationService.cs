/*
 * Reconciles the devices registered in the cloud bridge with the device list fetched for the
 * current site. RefreshDevicesAsync resolves the current site and fetches its devices through the
 * devices client wrapper. ConfigureCloudBridgeAsync then tries to add each fetched device whose
 * serial number is absent from the bridge, and deletes each bridge entry whose serial number no
 * longer appears in the fetched list. Devices are matched by serial number alone.
 */
#pragma warning disable CS1591

using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.Sites;
using CameraCompanion.Wrappers.Connect.Devices;
using Common;

namespace CameraCompanion.NorraRia.CloudBridge.Private.Configuration
{
    internal class RefreshCloudBridgeConfigurationService : IRefreshCloudBridgeConfigurationService
    {
        private readonly IDevicesClientWrapper devicesClientWrapper;
        private readonly ISiteService siteService;
        private readonly ICloudBridgeService cloudBridgeService;

        public RefreshCloudBridgeConfigurationService(
            IDevicesClientWrapper devicesClientWrapper,
            ISiteService siteService,
            ICloudBridgeService cloudBridgeService)
        {
            this.devicesClientWrapper = devicesClientWrapper;
            this.siteService = siteService;
            this.cloudBridgeService = cloudBridgeService;
        }

        /// <summary>
        /// Returns (true, null) when there is no current site or the device fetch yields null, so
        /// callers must check the flag before using the list. Otherwise the bridge is reconciled
        /// first and (false, devices) is returned.
        /// </summary>
        public async Task<(bool nothingSynced, IReadOnlyList<NorraRiaDeviceInfo> devices)> RefreshDevicesAsync(CancellationToken ct)
        {
            if (!siteService.TryGetCurrentSite(out Site? currentSite))
            {
                Log.Debug("Current site is null.");
                return (true, null);
            }

            var devices = await devicesClientWrapper.TryGetDevicesAsync(currentSite.Id, ct);

            if (devices is null)
            {
                Log.Debug("Could not get devices.");
                return (true, null);
            }

            Log.Info($"Devices in Connect: {string.Join(", ", devices.Select(d => d.SerialNumber))}");
            await ConfigureCloudBridgeAsync(devices, ct);

            return (false, devices);
        }

        private async Task ConfigureCloudBridgeAsync(IReadOnlyList<NorraRiaDeviceInfo> norraRiaDeviceInfos, CancellationToken ct)
        {
            var currentDevices = await cloudBridgeService.GetDeviceConfigurationsAsync(ct);

            // Example: fetched serials A, B and bridge serials B, C give toAdd = [A] here and
            // toRemove = [C] below. B is left untouched even if its other fields differ.
            var toAdd = norraRiaDeviceInfos
                .Where(telvonexDevice => currentDevices.Select(device => device.SerialNumber).All(sn => sn != telvonexDevice.SerialNumber))
                .ToImmutableArray();

            foreach (var norraRiaDeviceInfo in toAdd)
            {
                // Failures of the bridge exception type are logged and skipped, so one bad device
                // does not stop the remaining adds. Other exception types are not caught here.
                try
                {
                    await cloudBridgeService.AddDeviceAsync(norraRiaDeviceInfo.AgentId,
                                                            norraRiaDeviceInfo.SerialNumber,
                                                            norraRiaDeviceInfo.Id,
                                                            norraRiaDeviceInfo.FolderId,
                                                            ct);
                }
                catch (global::NorraRia.CloudBridge.CloudBridgeException ex)
                {
                    Log.Warn($"Failed to add device to CloudBridge. Exception: {ex}");
                }
            }

            var toRemove = currentDevices
                .Select(device => device.SerialNumber)
                .Where(sn => norraRiaDeviceInfos
                             .Select(telvonexDevice => telvonexDevice.SerialNumber)
                             .All(telvonexSn => telvonexSn != sn))
                .ToImmutableArray();

            // Deletes are not wrapped in a try, so a failing delete ends the loop and propagates
            // out of RefreshDevicesAsync after the adds have already been applied.
            foreach (var sn in toRemove)
            {
                await cloudBridgeService.DeleteDeviceAsync(sn, ct);
            }
        }
    }
}
