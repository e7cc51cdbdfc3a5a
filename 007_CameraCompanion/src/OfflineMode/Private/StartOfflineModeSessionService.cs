/*
 * Starts a session from a cached offline site without reaching a server. StartAsync waits for
 * sign-out to finish, adds the site and makes it current, and records for each device which
 * devices in the same site provide its live and its recorded video. It then turns each device into
 * a StartSessionDevice and starts the session at operator level. That conversion also stores the
 * device's credentials and id under its serial number. Video sources come from the stored list
 * when there is one; otherwise they are generated from a stored or product-based count, subject to
 * the inventory setting.
 */
namespace CameraCompanion.OfflineMode.Private
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using global::NorraRia.Common;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using CameraCompanion.NorraRia.Devices;
    using CameraCompanion.Cameras.VideoSourceProvider;
    using CameraCompanion.Configuration;
    using CameraCompanion.Credentials;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.Devices.VideoSources;
    using CameraCompanion.OfflineMode.Private.OfflineSites.Model;
    using CameraCompanion.OfflineMode.SchemeResolver;
    using CameraCompanion.Recordings.RecordedVideoProvider;
    using CameraCompanion.Session;
    using CameraCompanion.Sites;
    using CameraCompanion.Sites.Access.User;
    using CameraCompanion.Sites.LogIn;
    using global::Common.Settings;
    using OfflineVideoSource = CameraCompanion.OfflineMode.Private.OfflineSites.Model.OfflineVideoSource;

    internal class StartOfflineModeSessionService : IStartOfflineModeSessionService
    {
        private readonly ISiteService siteService;
        private readonly ISiteSessionService siteSessionService;
        private readonly INetworkCredentialsService networkCredentialsService;
        private readonly IDeviceIdStore deviceIdStore;
        private readonly ISchemeResolverService schemeResolverService;
        private readonly ILogOutCompletionService logOutCompletionService;
        private readonly IVideoSourceProviderService videoSourceProviderService;
        private readonly IRecordedVideoProviderService recordedVideoProviderService;
        private readonly IVideoSourceInventoryEnabledSetting videoSourceInventoryEnabledSetting;

        public StartOfflineModeSessionService(
            ISiteService siteService,
            ISiteSessionService siteSessionService,
            INetworkCredentialsService networkCredentialsService,
            IDeviceIdStore deviceIdStore,
            ISchemeResolverService schemeResolverService,
            ILogOutCompletionService logOutCompletionService,
            IVideoSourceProviderService videoSourceProviderService,
            IRecordedVideoProviderService recordedVideoProviderService,
            IVideoSourceInventoryEnabledSetting videoSourceInventoryEnabledSetting)
        {
            this.siteService = siteService;
            this.siteSessionService = siteSessionService;
            this.networkCredentialsService = networkCredentialsService;
            this.deviceIdStore = deviceIdStore;
            this.schemeResolverService = schemeResolverService;
            this.logOutCompletionService = logOutCompletionService;
            this.videoSourceProviderService = videoSourceProviderService;
            this.recordedVideoProviderService = recordedVideoProviderService;
            this.videoSourceInventoryEnabledSetting = videoSourceInventoryEnabledSetting;
        }

        /// <inheritdoc />
        public async Task StartAsync(OfflineSite offlineSite, CancellationToken ct)
        {
            // Nothing below runs until sign-out has completed.
            await this.logOutCompletionService.WaitForSignOutAsync(ct);

            // Each start adds the site again from the cached name and id and makes it current
            // before any device is registered.
            var site = this.siteService.AddNewSite(offlineSite.Name, offlineSite.Id, "organization", false);
            this.siteService.SetCurrentSite(site);

            foreach (var offlineDevice in offlineSite.Devices)
            {
                // Providers are looked up by device Id within the same site, and the link is
                // stored by serial numbers. For example, a camera whose VideoSourceProvider equals
                // a recorder's Id is linked to that recorder's serial. A provider id that matches
                // no device in the site is skipped.
                var videoSourceProvider = offlineSite.Devices.FirstOrDefault(device => device.Id == offlineDevice.VideoSourceProvider);

                if (videoSourceProvider != null)
                {
                    await this.videoSourceProviderService.AddOrUpdateAsync(offlineDevice.SerialNumber, videoSourceProvider.SerialNumber, ct);
                }

                var recordedVideoProvider = offlineSite.Devices.FirstOrDefault(device => device.Id == offlineDevice.RecordedVideoProvider);

                if (recordedVideoProvider != null)
                {
                    await this.recordedVideoProviderService.AddOrUpdateAsync(
                        offlineDevice.SerialNumber,
                        recordedVideoProvider.SerialNumber,
                        ct);
                }
            }

            // Select is lazy: ToStartSessionDevice, with its credential and id registration, runs
            // only when StartSession enumerates the sequence, and runs again on every further
            // enumeration.
            var startSessionDevices = offlineSite.Devices.Select(this.ToStartSessionDevice);

            // CancellationToken.None means the caller's ct cannot cancel the session start,
            // although it can cancel the earlier steps.
            this.siteSessionService.StartSession(UserAccessLevel.Operator, startSessionDevices, CancellationToken.None);
        }

        /// <summary>
        /// Besides building the session device, registers the device's credentials and id under its
        /// serial number, so each conversion has side effects.
        /// </summary>
        private StartSessionDevice ToStartSessionDevice(OfflineDevice offlineDevice)
        {
            // Every device gets the same port and protocol scheme, taken from the resolver's
            // current result.
            var scheme = this.schemeResolverService.ResolvedSchemeResult;

            this.networkCredentialsService.AddOrUpdate(offlineDevice.SerialNumber, new NetworkCredential(offlineDevice.Username, offlineDevice.Password));
            // The serial number serves as both key and value in the id store, and it is also
            // passed for both of the next two constructor arguments.
            this.deviceIdStore.Add(offlineDevice.SerialNumber, offlineDevice.SerialNumber);

            var videoSourceCount = GetVideoSourceCount(offlineDevice);

            // Both network statuses are set to connected because no check is made while offline.
            return new StartSessionDevice(
                new DeviceId(offlineDevice.Id),
                offlineDevice.SerialNumber,
                offlineDevice.SerialNumber,
                offlineDevice.Name,
                offlineDevice.Model,
                offlineDevice.Address,
                offlineDevice.FirmwareVersion,
                scheme.Port,
                scheme.ProtocolScheme,
                offlineDevice.ProductType,
                NetworkStatus.Connected,
                NetworkStatus.Connected,
                GetVideoSources(offlineDevice, videoSourceCount),
                videoSourceCount,
                MaintenanceOperationStatus.None,
                videoSourceInventoryEnabledSetting.Value);
        }

        private static int GetVideoSourceCount(OfflineDevice offlineDevice)
        {
            // A stored count takes precedence, even when it is zero.
            if (offlineDevice.VideoSourceCount.HasValue)
            {
                return offlineDevice.VideoSourceCount.Value;
            }

            // Without a stored count, cameras and door stations get 1 source and every other
            // product type gets 0.
            return offlineDevice.ProductType != ProductType.Camera && offlineDevice.ProductType != ProductType.DoorStation ? 0 : 1;
        }

        private ImmutableArray<VideoSourceModel> GetVideoSources(OfflineDevice offlineDevice, int videoSourceCount)
        {
            // Stored sources are used as they are, with their own names and indexes. The count is
            // then ignored and the inventory setting is not consulted. Each id follows the pattern
            // offline-{device Id}-{source Index}.
            if (offlineDevice.VideoSources?.Any() == true)
            {
                return ImmutableArray.ToImmutableArray(offlineDevice.VideoSources.Select(offlineVideoSource =>
                    new VideoSourceModel(
                        $"offline-{offlineDevice.Id}-{offlineVideoSource.Index}",
                        offlineDevice.FolderId,
                        offlineVideoSource.Name,
                        offlineDevice.Id,
                        offlineVideoSource.Index)));
            }

            return this.GenerateVideoSources(offlineDevice, videoSourceCount);
        }

        private ImmutableArray<VideoSourceModel> GenerateVideoSources(OfflineDevice offlineDevice, int videoSourceCount)
        {
            // With the setting off, no sources are generated, but the count passed to the session
            // is still the computed one.
            if (this.videoSourceInventoryEnabledSetting.Value == false)
            {
                Log.Debug("Feature toggle off - Creating empty video source list.");
                return ImmutableArray<VideoSourceModel>.Empty;
            }

            var result = new List<VideoSourceModel>();

            for (var i = 0; i < videoSourceCount; i++)
            {
                // A single source takes the device name; several are numbered from 1. For example,
                // a count of 3 on a device named Lobby gives Lobby - 1, Lobby - 2 and Lobby - 3,
                // with indexes 0 to 2 and ids ending in -0 to -2.
                var name = videoSourceCount == 1 ? offlineDevice.Name : $"{offlineDevice.Name} - {i + 1}";

                var videoSourceSource = new VideoSourceModel($"offline-{offlineDevice.Id}-{i}", offlineDevice.FolderId, name, offlineDevice.Id, i);
                result.Add(videoSourceSource);
            }

            return ImmutableArray.ToImmutableArray(result);
        }
    }
}
