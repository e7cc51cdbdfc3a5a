/*
 * Resolves which device acts as the video source provider for a camera, and falls back to the
 * camera's own serial number whenever no provider can be found. GetAsync tries, in order, an
 * in-memory cache, the provider id recorded on the device in the devices service, and a finder
 * that searches stream storage. All three are skipped when there is no current site or the camera
 * is not in the device id store. Providers found through the devices service are cached, and
 * providers found by the finder are saved back through AddOrUpdateAsync for administrators.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.PublicIntegrations.General;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Sites;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Wrappers.Connect.Devices;
using Common;

namespace CameraCompanion.Cameras.VideoSourceProvider.Private
{
    [Telvonex.Core.DependencyInjection.SingleInstance]
    internal class VideoSourceProviderService : IVideoSourceProviderService
    {
        /// <summary>
        /// Maps a camera serial number to its provider serial number. GetAsync and AddOrUpdateAsync
        /// fill it, and a session removal drops the removed device's entry so that device is
        /// resolved again later.
        /// </summary>
        private readonly ConcurrentDictionary<SerialNumber, SerialNumber> cache;

        private readonly IDeviceIdStore deviceIdStore;

        private readonly ISiteService siteService;

        private readonly IDeviceFactory deviceFactory;

        private readonly ICurrentUserAccessLevelService currentUserAccessLevelService;

        private readonly IVideoSourceProviderFinder videoSourceProviderFinder;

        private readonly IDevicesClientWrapper devicesClientWrapper;

        public VideoSourceProviderService(IDeviceIdStore deviceIdStore, ISiteService siteService, ISessionDeviceNotifier deviceCollectionChangeNotifier, IVideoSourceProviderFinder videoSourceProviderFinder, IDevicesClientWrapper devicesClientWrapper, IDeviceFactory deviceFactory, ICurrentUserAccessLevelService currentUserAccessLevelService)
        {
            this.deviceIdStore = deviceIdStore;
            this.siteService = siteService;
            this.deviceFactory = deviceFactory;
            this.currentUserAccessLevelService = currentUserAccessLevelService;

            this.videoSourceProviderFinder = videoSourceProviderFinder;
            this.devicesClientWrapper = devicesClientWrapper;
            this.cache = new ConcurrentDictionary<SerialNumber, SerialNumber>();

            // Only the entry keyed by the removed serial is evicted; entries where that device is
            // the provider stay in place.
            deviceCollectionChangeNotifier.SessionDeviceChanged
                .OfType<SessionDeviceRemovedNotification>()
                .Subscribe(d => this.cache.TryRemove(d.SerialNumber, out _));
        }

        /// <summary>
        /// Returns the device for the resolved provider, which is the camera itself when GetAsync
        /// falls back to its input.
        /// </summary>
        public async Task<Device> GetDeviceAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            var vspDeviceId = await this.GetAsync(serialNumber, ct);
            var vspDevice = this.deviceFactory.Create(vspDeviceId);
            return vspDevice;
        }

        public async Task<SerialNumber> GetAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            if (!this.siteService.TryGetCurrentSite(out var currentSite))
            {
                Log.Warn("No current site.");
                return serialNumber;
            }

            if (!this.deviceIdStore.TryGet(serialNumber, out var cameraId))
            {
                Log.Warn($"Unable to find device, using default '{serialNumber}'");
                return serialNumber;
            }

            // The cache is checked only after the site and id-store checks, so those fallbacks
            // apply even to cameras that are already cached.
            if (this.cache.TryGetValue(serialNumber, out var vspSerial))
            {
                Log.Debug(string.Format(CultureInfo.InvariantCulture, "Found video source provider for {0} in the in-memory cache. Video source provider: {1}.", serialNumber, vspSerial));
                return vspSerial;
            }

            var device = await devicesClientWrapper.GetDeviceAsync(serialNumber, ct).ConfigureAwait(false);
            // A failed request or a blank provider field falls through to the stream storage
            // finder instead of returning the camera.
            if (device.TryGetResult(out var norraRiaDeviceInfo) && !string.IsNullOrWhiteSpace(norraRiaDeviceInfo.VideoSourceProvider))
            {
                var vspId = norraRiaDeviceInfo.VideoSourceProvider;
                Log.Debug($"Video source provider for '{serialNumber}' has id '{vspId}'");

                // The devices service records the provider by id, and the id store maps that id
                // back to a serial number.
                if (!this.deviceIdStore.TryGetById(vspId, out vspSerial))
                {
                    Log.Warn($"Could not find video source provider, using default '{serialNumber}'");
                    return serialNumber;
                }

                this.cache.AddOrUpdate(serialNumber, vspSerial, (k, v) => vspSerial);
                Log.Debug($"Video source provider for '{serialNumber}' is '{vspSerial}'");
                return vspSerial;
            }

            var deviceId = await videoSourceProviderFinder.FindVideoSourceProviderByStreamStorageAsync(serialNumber).ConfigureAwait(false);

            vspSerial = deviceId;
            if (string.IsNullOrWhiteSpace(vspSerial))
            {
                Log.Debug($"Could not find video source provider, using default '{serialNumber}'");
                return serialNumber;
            }

            Log.Info($"Found video source provider using the finder. Video source provider: {vspSerial}");

            // For non-administrators the found provider is neither saved nor cached, so the finder
            // runs again on their next lookup for this camera.
            if (this.currentUserAccessLevelService.CurrentUserAccessLevel == UserAccessLevel.Administrator)
            {
                await this.AddOrUpdateAsync(serialNumber, vspSerial, ct).ConfigureAwait(false);
            }

            return vspSerial;
        }

        /// <summary>
        /// Returns true only when the devices service accepts the update. A missing site or an
        /// unknown serial returns false before anything is cached.
        /// </summary>
        public async Task<bool> AddOrUpdateAsync(SerialNumber serialNumber, SerialNumber vspSerialNumber, CancellationToken ct)
        {
            Parameter.Requires(!serialNumber.IsEmpty);
            Parameter.Requires(!vspSerialNumber.IsEmpty);

            Log.Info($"Saving video source provider for device {serialNumber}. VSP: {vspSerialNumber}");

            if (!this.siteService.TryGetCurrentSite(out var currentSite))
            {
                Log.Warn("No current site.");
                return false;
            }

            if (!this.deviceIdStore.TryGet(serialNumber, out _))
            {
                Log.Warn($"Could not find device {serialNumber} in the device id store.");
                return false;
            }

            if (!this.deviceIdStore.TryGet(vspSerialNumber, out var vspId))
            {
                Log.Warn($"Could not find device {vspSerialNumber} in Cloud Bridge cache.");
                return false;
            }

            // The cache is written before the remote update, so the in-memory mapping holds the
            // new provider even when the update returns false.
            this.cache.AddOrUpdate(serialNumber, vspSerialNumber, (k, v) => vspSerialNumber);

            // The provider is sent by the device id taken from the id store, not by its serial
            // number.
            var updated = await this.devicesClientWrapper.UpdateDeviceAsync(serialNumber, currentSite.Id, ct, videoSourceProvider: vspId).ConfigureAwait(false);
            if (!updated)
            {
                Log.Warn($"Could not set video source provider {vspId} for camera {serialNumber}");
            }

            return updated;
        }
    }
}
