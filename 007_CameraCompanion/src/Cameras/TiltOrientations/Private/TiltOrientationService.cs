/*
 * Resolves and stores each device's tilt orientation, with an in-memory cache in front of a remote
 * device service and a direct camera read as the last source. The cache is keyed by serial number
 * and shared by GetAsync and AddOrUpdateAsync. Entries are dropped when the session notifier
 * reports that a device was removed. GetAsync returns NotApplicable without looking anywhere if
 * there is no current site or no known device id. Otherwise it tries the cache, then the device
 * service, then the camera, and writes a camera result back only for administrators.
 * AddOrUpdateAsync updates the cache before pushing the value to the device service.
 */
using System;
using System.Collections.Concurrent;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Sites;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Wrappers.Connect.Devices;
using Common;
using static Telvonex.Core.Contracts.Parameter;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.Cameras.TiltOrientations.Private
{
    [SingleInstance]
    internal class TiltOrientationService : ITiltOrientationService
    {
        private readonly ISiteService siteService;
        private readonly IDeviceIdStore deviceIdStore;
        private readonly ITiltOrientationRetriever tiltOrientationRetriever;
        private readonly IDevicesClientWrapper devicesClientWrapper;
        private readonly ICurrentUserAccessLevelService currentUserAccessLevelService;
        /// <summary>
        /// Holds the last known orientation per serial number. GetAsync and AddOrUpdateAsync fill
        /// it, and the removal subscription empties it one device at a time.
        /// </summary>
        private readonly ConcurrentDictionary<string, TiltOrientation> cache;

        public TiltOrientationService(ISiteService siteService, IDeviceIdStore deviceIdStore, ITiltOrientationRetriever tiltOrientationRetriever, ISessionDeviceNotifier sessionNotifier, IDevicesClientWrapper devicesClientWrapper, ICurrentUserAccessLevelService currentUserAccessLevelService)
        {
            this.siteService = siteService;
            this.deviceIdStore = deviceIdStore;
            this.tiltOrientationRetriever = tiltOrientationRetriever;
            this.devicesClientWrapper = devicesClientWrapper;
            this.currentUserAccessLevelService = currentUserAccessLevelService;
            this.cache = new ConcurrentDictionary<string, TiltOrientation>();

            // OfType passes on only removal notifications. Evicting the entry means a device that
            // rejoins the session is looked up again instead of being served its old value.
            sessionNotifier.SessionDeviceChanged.OfType<SessionDeviceRemovedNotification>().Subscribe(d => this.cache.TryRemove(d.SerialNumber, out _));
        }

        /// <summary>
        /// Sources are tried in order: cache, then device service, then camera. The first one that
        /// has a value wins, and the cheaper sources refill the cache for later calls.
        /// </summary>
        public async Task<TiltOrientation> GetAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            RequiresNotNullOrWhiteSpace(serialNumber);

            // The site and device id checks come before the cache, so even a cached device yields
            // NotApplicable when there is no current site or the id store lacks it. The values
            // found here are used only as guards.
            if (!this.siteService.TryGetCurrentSite(out var site))
            {
                Warn("No current site.");
                return TiltOrientation.NotApplicable;
            }

            if (!this.deviceIdStore.TryGet(serialNumber, out var deviceId))
            {
                Warn($"Could not find device {serialNumber}");
                return TiltOrientation.NotApplicable;
            }

            if (this.cache.TryGetValue(serialNumber, out var tiltOrientation))
            {
                Debug($"Found tilt orientation for {serialNumber} in the in-memory cache. TiltOrientation: {tiltOrientation}.");
                return tiltOrientation;
            }

            var serviceResponse = await devicesClientWrapper.GetDeviceAsync(serialNumber, ct).ConfigureAwait(false);
            // Falls through to the camera when the response carries no result or the service has
            // no orientation stored for the device. The cast converts by underlying numeric value.
            if (serviceResponse.TryGetResult(out var norraRiaDeviceInfo) && norraRiaDeviceInfo.TiltOrientation.HasValue)
            {
                tiltOrientation = (TiltOrientation)norraRiaDeviceInfo.TiltOrientation;
                Debug($"Found tilt orientation for {serialNumber} in the Device Service. TiltOrientation: {tiltOrientation}.");
                // Only the cache is written, because the value came from the device service and
                // already lives there.
                this.cache.AddOrUpdate(serialNumber, tiltOrientation, (k, v) => tiltOrientation);
                return tiltOrientation;
            }

            Info($"Fetching tilt orientation directly from camera {serialNumber}.");
            tiltOrientation = await this.tiltOrientationRetriever.GetAsync(serialNumber, ct).ConfigureAwait(false);

            // For non-administrators the camera value is returned but neither cached nor saved, so
            // each of their calls reads the camera again. Administrators go through
            // AddOrUpdateAsync, which fills both the cache and the service.
            if (this.currentUserAccessLevelService.CurrentUserAccessLevel == UserAccessLevel.Administrator)
            {
                // Only updating tilt orientation if user is admin
                await this.AddOrUpdateAsync(serialNumber, tiltOrientation, ct).ConfigureAwait(false);
            }

            Info($"Got tilt orientation directly from camera {serialNumber}. Tilt orientation: {tiltOrientation}");

            return tiltOrientation;
        }

        /// <summary>
        /// Returns false without touching the cache when the device id or the current site is
        /// missing. The id is checked before the site here, the reverse of GetAsync.
        /// </summary>
        public async Task<bool> AddOrUpdateAsync(SerialNumber serialNumber, TiltOrientation tiltOrientation, CancellationToken ct)
        {
            RequiresNotNullOrWhiteSpace(serialNumber);
            Info($"Saving tilt orientation {tiltOrientation} for device {serialNumber}.");

            if (!this.deviceIdStore.TryGet(serialNumber, out var deviceId))
            {
                Warn($"Could not find device {serialNumber}.");
                return false;
            }

            if (!this.siteService.TryGetCurrentSite(out var site))
            {
                Warn("No current site.");
                return false;
            }
            
            // The cache is written before the remote call. If UpdateDeviceAsync returns false, the
            // new value still stays cached, and later GetAsync calls in this session return it.
            this.cache.AddOrUpdate(serialNumber, tiltOrientation, (k, v) => tiltOrientation);
            var isAddOrUpdateSuccess = await devicesClientWrapper.UpdateDeviceAsync(serialNumber, site.Id, ct, tiltOrientation: tiltOrientation).ConfigureAwait(false);

            if (!isAddOrUpdateSuccess)
            {
                Warn($"Unable to add/update tilt orientation for device {serialNumber}.");
            }

            return isAddOrUpdateSuccess;
        }
    }
}
