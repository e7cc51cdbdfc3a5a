/*
 * Refreshes one already-cached offline site from the device list returned by the devices client,
 * creating device accounts where credentials are missing. SynchronizeAsync fetches the devices,
 * builds a replacement site in CreateOfflineSiteAsync, stores it through AddOrUpdateSiteAsync, and
 * reports which devices still lack a username or password. CreateOfflineSiteAsync first asks the
 * certificate service for thumbprints of devices without one and refetches the list if any request
 * succeeded. It then converts every device concurrently, reusing stored credentials. Video sources
 * come from the video source service when the inventory setting is on, otherwise they are
 * generated from the device name and count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.Devices;
using CameraCompanion.OfflineMode.Private.OfflineSites.Model;
using CameraCompanion.OfflineMode.Private.OfflineSites.OfflineCredentials;
using CameraCompanion.Wrappers.Connect.Devices;
using Common;
using Common.Extensions;

namespace CameraCompanion.OfflineMode.Private.OfflineSites
{
    class OfflineSiteSynchronizer : IOfflineSiteSynchronizer
    {
        private readonly IDevicesClientWrapper devicesClientWrapper;
        private readonly IOfflineSiteCache offlineSiteCache;
        private readonly IOfflineDeviceCredentialService offlineDeviceCredentialService;
        private readonly CameraCompanion.Devices.Certificates.IDeviceCertificateService deviceCertificateService;
        private readonly CameraCompanion.Devices.VideoSources.IVideoSourceService videoSourceService;
        private readonly CameraCompanion.Configuration.IVideoSourceInventoryEnabledSetting videoSourceInventoryEnabledSetting;

        public OfflineSiteSynchronizer(IDevicesClientWrapper devicesClientWrapper, IOfflineSiteCache offlineSiteCache, IOfflineDeviceCredentialService offlineDeviceCredentialService, CameraCompanion.Devices.Certificates.IDeviceCertificateService deviceCertificateService, CameraCompanion.Devices.VideoSources.IVideoSourceService videoSourceService, CameraCompanion.Configuration.IVideoSourceInventoryEnabledSetting videoSourceInventoryEnabledSetting)
        {
            this.devicesClientWrapper = devicesClientWrapper;
            this.offlineSiteCache = offlineSiteCache;
            this.offlineDeviceCredentialService = offlineDeviceCredentialService;
            this.deviceCertificateService = deviceCertificateService;
            this.videoSourceService = videoSourceService;
            this.videoSourceInventoryEnabledSetting = videoSourceInventoryEnabledSetting;
        }

        public async Task<SynchronizationResult> SynchronizeAsync(string siteId, string siteName, CancellationToken ct)
        {
            using (Log.CreateDisposableContext((string)null))
            {
                try
                {
                    Log.Info($"Synchronizing {siteId} - {siteName}.");

                    var existingOfflineSiteResponse = await offlineSiteCache.TryGetSiteAsync(siteId);
                    if (!existingOfflineSiteResponse.TryGetResult(out var existingOfflineSite))
                    {
                        // A site that is not cached is not created here; it counts as success with
                        // nothing to report.
                        return new SynchronizationResult(true, new List<SerialNumber>());
                    }

                    var norraRiaDevices = await devicesClientWrapper.TryGetDevicesAsync(siteId, ct);
                    // Null means the fetch failed; the cached site is left as it was and the
                    // result is a failure.
                    if (norraRiaDevices == null)
                    {
                        Log.Warn($"Unable to retrieve devices from connect. Offline site not updated.");
                        return new SynchronizationResult(false, new List<SerialNumber>());
                    }

                    // The existing site is passed in so stored credentials are reused instead of
                    // creating new users.
                    var updatedOfflineSite = await CreateOfflineSiteAsync(siteId, siteName, norraRiaDevices, existingOfflineSite, ct);
                    await offlineSiteCache.AddOrUpdateSiteAsync(updatedOfflineSite);

                    // A failed account creation leaves empty credentials, so those devices are
                    // listed here; e.g. three devices with one failed creation gives a failure
                    // result listing that one serial.
                    var devicesWithMissingCredentials = updatedOfflineSite.Devices.Where(d => string.IsNullOrEmpty(d.Password) || string.IsNullOrEmpty(d.Username)).Select(d => d.SerialNumber).ToReadOnlyList();
                    return new SynchronizationResult(!devicesWithMissingCredentials.Any(), devicesWithMissingCredentials);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    // Non-fatal exceptions become a failed result with an empty list, so no
                    // devices are reported as missing credentials in that case.
                    Log.Warn($"Error synchronizing site {siteId}. {e}.");
                    return new SynchronizationResult(false, new List<SerialNumber>());
                }
            }
        }

        private async Task<OfflineSite> CreateOfflineSiteAsync(string siteId, string siteName,
            IReadOnlyList<NorraRiaDeviceInfo> connectDevices, OfflineSite existingOfflineSite, CancellationToken ct)
        {
            // Thumbprint requests for devices with a blank thumbprint run concurrently; with no
            // such devices, or no successful request, the empty or all-false result makes Any
            // false and the first list is kept.
            if ((await Task.WhenAll(
                    connectDevices.Where(d => string.IsNullOrWhiteSpace(d.CertificateThumbprint))
                        .Select(d => deviceCertificateService.TryGetAndStoreDeviceCertificateThumbprintAsync(siteId,
                            new Device(d.SerialNumber), d.ProductType, ct))))
                .Any(success => success))
            {
                //Some devices have completed thumbprint extraction so we need to retrieve the devices again
                var updatedConnectDevices = await devicesClientWrapper.TryGetDevicesAsync(siteId, ct);
                // If the refetch fails, the first list is used, so the newly stored thumbprints
                // are not in this site.
                if (updatedConnectDevices == null)
                {
                    Log.Error("Unable to fetch updated list of devices. Offline devices will be out of sync.");
                }
                else
                {
                    connectDevices = updatedConnectDevices;
                }
            }

            var offlineDeviceTasks = new List<Task<OfflineDevice>>();

            foreach (var norraRiaDeviceInfo in connectDevices)
            {
                // A null existing site passes null devices, which makes every device go through
                // account creation.
                offlineDeviceTasks.Add(ToOfflineDeviceAsync(norraRiaDeviceInfo, existingOfflineSite?.Devices, ct));
            }

            // WhenAll keeps the order of connectDevices, so the offline devices follow the fetched
            // list's order.
            var offlineDevices = await Task.WhenAll(offlineDeviceTasks);

            return new OfflineSite(siteId, siteName, offlineDevices.ToList());
        }

        private async Task<OfflineDevice> ToOfflineDeviceAsync(NorraRiaDeviceInfo norraRiaDeviceInfo, IEnumerable<OfflineDevice> existingOfflineDevices, CancellationToken ct)
        {
            // Devices are matched to stored ones by Id, not by serial number.
            var existingOfflineDevice = existingOfflineDevices?.FirstOrDefault(d => d.Id == norraRiaDeviceInfo.Id);
            // Computed before the credential check because both the new-device and the update path
            // use it.
            var offlineVideoSources = videoSourceInventoryEnabledSetting.Value
                ? GetVideoSources(norraRiaDeviceInfo)
                : GenerateVideoSourcesByDeviceName(norraRiaDeviceInfo);

            // A stored device with either the username or the password empty is treated like a new
            // one and gets a new user.
            if (existingOfflineDevice == null || string.IsNullOrEmpty(existingOfflineDevice.Password) || string.IsNullOrEmpty(existingOfflineDevice.Username))
            {
                // Credentials don't exist for this device, need to create on device via NorraRia.
                var networkCredentials = await CreateUserOnDeviceAsync(norraRiaDeviceInfo.SerialNumber, ct);

                // On a failed creation the credentials are empty, so the device is stored without
                // them and reported by SynchronizeAsync.
                return new OfflineDevice(
                    norraRiaDeviceInfo.Id,
                    norraRiaDeviceInfo.SerialNumber,
                    norraRiaDeviceInfo.Name,
                    norraRiaDeviceInfo.Address,
                    norraRiaDeviceInfo.Model,
                    norraRiaDeviceInfo.FirmwareVersion,
                    norraRiaDeviceInfo.FolderId,
                    norraRiaDeviceInfo.VideoSourceCount,
                    norraRiaDeviceInfo.ProductType,
                    networkCredentials.UserName,
                    networkCredentials.Password,
                    norraRiaDeviceInfo.CertificateThumbprint,
                    norraRiaDeviceInfo.VideoSourceProvider,
                    norraRiaDeviceInfo.RecordedVideoProvider,
                    offlineVideoSources);
            }

            // Propagate changes that are allowed, .WithX() figures out which were changed.
            return existingOfflineDevice.With(norraRiaDeviceInfo.Name, norraRiaDeviceInfo.Address, norraRiaDeviceInfo.FirmwareVersion, norraRiaDeviceInfo.FolderId, norraRiaDeviceInfo.VideoSourceCount, existingOfflineDevice.Username, existingOfflineDevice.Password, norraRiaDeviceInfo.CertificateThumbprint, norraRiaDeviceInfo.VideoSourceProvider, norraRiaDeviceInfo.RecordedVideoProvider, offlineVideoSources);
        }

        /// <summary>
        /// Never returns null: a failed result or a cancellation yields an empty NetworkCredential.
        /// Other exceptions propagate to SynchronizeAsync's catch.
        /// </summary>
        private async Task<NetworkCredential> CreateUserOnDeviceAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            try
            {
                var createUserResult = await offlineDeviceCredentialService.CreateUserOnDeviceAsync(serialNumber, ct);
                if (createUserResult.TryGetResult(out var credentials))
                {
                    return credentials;
                }
            }
            catch (OperationCanceledException)
            {
                Log.Warn($"Synchronization canceled. No credentials created for {serialNumber}.");
            }

            return new NetworkCredential();
        }

        private OfflineVideoSource[] GetVideoSources(NorraRiaDeviceInfo norraRiaDeviceInfo)
        {
            // When the service has no sources for this serial, the name-based generation is used
            // instead.
            if (videoSourceService.TryGetVideoSourcesForDevice(norraRiaDeviceInfo.SerialNumber, out var videoSources))
            {
                return videoSources.Select(Convert).ToArray();
            }

            return GenerateVideoSourcesByDeviceName(norraRiaDeviceInfo);
        }

        private OfflineVideoSource Convert(CameraCompanion.Devices.VideoSources.VideoSourceModel videoSource)
        {
            return new OfflineVideoSource(videoSource.Index, videoSource.Name);
        }

        private static OfflineVideoSource[] GenerateVideoSourcesByDeviceName(NorraRiaDeviceInfo norraRiaDeviceInfo)
        {
            // A null count becomes 0, producing an empty array.
            var count = norraRiaDeviceInfo.VideoSourceCount ?? 0;
            // With name "Cam" and count 1 there is one source, index 0, named "Cam" (a null name
            // gives ""); with count 3 there are indices 0 to 2 named "Cam - 1", "Cam - 2", "Cam -
            // 3".
            return Enumerable.Range(0, count).Select(i => new OfflineVideoSource(i, count == 1 ? norraRiaDeviceInfo.Name ?? "" : $"{norraRiaDeviceInfo.Name} - {i + 1}")).ToArray();
        }
    }
}
