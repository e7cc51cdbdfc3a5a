#nullable enable

using Autofac;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Sites;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Wrappers.Connect.Devices;
using Common;
using Common.Mediating;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;



namespace CameraCompanion.Cameras.VideoSourceCount.Private
{
    /// <summary>
    /// One instance is shared, so the cache below holds counts for the whole run and is shared
    /// across all callers.
    /// </summary>
    [Telvonex.Core.DependencyInjection.SingleInstance]
    internal class VideoSourceCountService : IVideoSourceCountService
    {
        private readonly ISiteService siteService;
        private readonly IDeviceIdStore deviceIdStore;
        private readonly IVideoSourceCountRetriever videoSourceCountRetriever;
        private readonly IDevicesClientWrapper devicesClientWrapper;
        private readonly IMediator mediator;
        private readonly ICurrentUserAccessLevelService currentUserAccessLevelService;

        /// <summary>
        /// In-memory cache for video source count
        /// Dictionary with Serial number as the key value
        /// </summary>
        private readonly ConcurrentDictionary<string, int> cache = new ConcurrentDictionary<string, int>();

        /// <inheritdoc />
        public VideoSourceCountService(
            ISiteService siteService,
            IDeviceIdStore deviceIdStore,
            Session.ISessionDeviceNotifier deviceCollectionChangeNotifier,
            IVideoSourceCountRetriever videoSourceCountRetriever,
            IDevicesClientWrapper devicesClientWrapper,
            IMediator mediator,
            ICurrentUserAccessLevelService currentUserAccessLevelService)
        {
            this.siteService = siteService;
            this.deviceIdStore = deviceIdStore;
            this.videoSourceCountRetriever = videoSourceCountRetriever;
            this.devicesClientWrapper = devicesClientWrapper;
            this.mediator = mediator;
            this.currentUserAccessLevelService = currentUserAccessLevelService;

            // The subscription is never disposed; it lives as long as this single instance does.
            deviceCollectionChangeNotifier
                .SessionDeviceChanged
                .OfType<Session.Notifications.SessionDeviceRemovedNotification>()
                .Subscribe(d =>
                {
                    //Remove the device's video source count from the in-memory cache when the device is 
                    //removed from the session.
                    _ = cache.TryRemove(d.SerialNumber, out int _);
                });
        }

        /// <inheritdoc />
        public async Task<int> GetAsync(SerialNumber serialNumber, ProductType productType, CancellationToken ct)
        {
            serialNumber.RequiresNotNullOrWhiteSpace();

            // The site and device id are checked before the NVR and speaker shortcut, so a missing
            // site or id still gives zero for those types through the default value.
            if (!siteService.TryGetCurrentSite(out Sites.Site? currentSite))
            {
                Log.Warn("No current site.");
                return GetDefaultValue(productType);
            }

            if (!deviceIdStore.TryGet(serialNumber, out string? id))
            {
                Log.Warn($"Could not find device {serialNumber} in the device id store.");
                return GetDefaultValue(productType);
            }

            // NVRs and speakers does not support video source count.
            if (productType == ProductType.Speaker || productType == ProductType.PritaRo)
            {
                Log.Debug("Device is either an NVR or a speaker, returning zero as video source count.");
                return 0;
            }

            // Try to get video source count from in-memory cache
            if (cache.TryGetValue(serialNumber, out var count))
            {
                Log.Debug(
                    $"Found video source count for {serialNumber} in the in-memory cache. " +
                    $"Count: {count}.");
                return count;
            }

            // Try to get video source count from the device service
            ServiceResponse<NorraRiaDeviceInfo> deviceResponse = await devicesClientWrapper
                .GetDeviceAsync(serialNumber, ct)
                .ConfigureAwait(false);

            // A successful response without a count falls through to asking the camera directly,
            // just like a failed request.
            if (deviceResponse.TryGetResult(out NorraRiaDeviceInfo? device) &&
                device.VideoSourceCount.HasValue)
            {
                count = device.VideoSourceCount!.Value;

                Log.Debug(
                    $"Found video source count for {serialNumber} in the Device Service. " +
                    $"Count: {count}.");

                // The value from the device service is cached but not written back, since the
                // service already holds it.
                cache.AddOrUpdate(serialNumber, count, (k, v) => count);
                return count;
            }

            // As a fallback, try to get video source count directly from the device
            Log.Info($"Fetching video source count directly from camera {serialNumber}.");
            ServiceResponse<int> result = await videoSourceCountRetriever
                .TryGetAsync(serialNumber, ct)
                .ConfigureAwait(false);

            // When the camera cannot be reached, the default is returned and nothing is cached, so
            // the next call tries all sources again.
            if (!result.TryGetResult(out count))
            {
                Log.Info($"Could not get video source count directly from camera {serialNumber}.");
                return GetDefaultValue(productType);
            }

            Log.Info($"Got video source count directly from camera {serialNumber}. Count: {count}.");

            // Only administrators write the count back. For other users the camera is asked again
            // on every call until the count appears in the service.
            if (currentUserAccessLevelService.CurrentUserAccessLevel == UserAccessLevel.Administrator)
            {
                // Save the value to the device service when we use the fallback method 
                // and the current user is administrator.
                await AddOrUpdateAsync(serialNumber, count, ct).ConfigureAwait(false);
            }

            // The save result is ignored, because a failed save has already cached the value and
            // notified the UI.
            return count;
        }

        /// <inheritdoc />
        public async Task<bool> AddOrUpdateAsync(SerialNumber serialNumber, int videoSourceCount, CancellationToken ct)
        {
            serialNumber.RequiresNotNullOrWhiteSpace();

            Log.Info($"Saving video source count for device {serialNumber}. Count: {videoSourceCount}");

            if (!siteService.TryGetCurrentSite(out Sites.Site? currentSite))
            {
                Log.Warn("No current site.");
                return false;
            }

            if (!deviceIdStore.TryGet(serialNumber, out string? id))
            {
                Log.Warn($"Could not find device {serialNumber} in Cloud Bridge cache.");
                return false;
            }

            // Add / update value in memory cache
            // We add / update here to make sure that we can show the correct value
            // if we fail to save it on the device service.
            cache.AddOrUpdate(serialNumber, videoSourceCount, (k, v) => videoSourceCount);

            var success = await devicesClientWrapper
                .UpdateDeviceAsync(serialNumber, currentSite.Id, ct, videoSourceCount: videoSourceCount)
                .ConfigureAwait(false);

            if (success)
            {
                // Video source count is saved so the service knows about it
                return true;
            }

            Log.Warn($"Couldn't set video source count {videoSourceCount} on device {serialNumber}.");

            // Send failure notification to the UI
            mediator.NotifyNewData(new SetupWizard.DeviceInstallStatusNotification(
                serialNumber,
                SetupWizard.Finish.DeviceInstallationStatus.FailedToSaveVideoSourceCount,
                SetupWizard.StatusType.Error));

            return false;
        }

        /// <summary>
        /// Used whenever no real count could be found. For example, a camera with no current site
        /// reports 1, while a speaker reports 0.
        /// </summary>
        private static int GetDefaultValue(ProductType productType)
        {
            if (productType == ProductType.Speaker || productType == ProductType.PritaRo)
            {
                // NVRs and speakers does not support video source count.
                return 0;
            }

            // Default to one video source
            return 1;
        }
    }
}
