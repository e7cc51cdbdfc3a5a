/*
 * Resolves which device stores the recordings of a given camera and returns that provider's serial
 * number, or the camera's own serial when no provider can be found. GetAsync tries several sources
 * in turn: an in-memory map, the provider id stored on the cloud device record, and a finder
 * search. AddOrUpdateAsync writes a provider both to the map and to the cloud record. Search
 * results are saved back through it when the current user is an administrator. The map is shared
 * by all calls, and a session notification removes a device's entry when that device leaves the
 * session.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Sites;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.Wrappers.Connect.Devices;
using Common;

using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;


namespace CameraCompanion.Recordings.RecordedVideoProvider.Private
{
    [SingleInstance]
    internal class RecordedVideoProviderService : IRecordedVideoProviderService
    {
        private readonly IDeviceIdStore deviceIdStore;
        private readonly ISiteService siteService;
        private readonly IDeviceFactory deviceFactory;
        private readonly IDeviceInfoCache deviceInfoCache;
        private readonly ICurrentUserAccessLevelService currentUserAccessLevelService;
        private readonly IRecordedVideoProviderFinder recordedVideoProviderFinder;
        private readonly IDevicesClientWrapper devicesClientWrapper;
        /// <summary>
        /// Maps camera serial to provider serial. Entries are added only by a successful id-store
        /// lookup in GetAsync or by AddOrUpdateAsync, so fallback answers are never cached.
        /// </summary>
        private readonly ConcurrentDictionary<SerialNumber, SerialNumber> cache;

        public RecordedVideoProviderService(
            IDeviceIdStore deviceIdStore,
            ISiteService siteService,
            ISessionDeviceNotifier sessionDeviceNotifier,
            IRecordedVideoProviderFinder recordedVideoProviderFinder,
            IDevicesClientWrapper devicesClientWrapper,
            IDeviceFactory deviceFactory,
            IDeviceInfoCache deviceInfoCache,
            ICurrentUserAccessLevelService currentUserAccessLevelService)
        {
            this.deviceIdStore = deviceIdStore;
            this.siteService = siteService;
            this.deviceFactory = deviceFactory;
            this.deviceInfoCache = deviceInfoCache;
            this.currentUserAccessLevelService = currentUserAccessLevelService;
            this.recordedVideoProviderFinder = recordedVideoProviderFinder;
            this.devicesClientWrapper = devicesClientWrapper;
            this.cache = new ConcurrentDictionary<SerialNumber, SerialNumber>();

            // Drops a removed device's mapping so a later lookup resolves it afresh; TryRemove is
            // a no-op when no entry exists.
            sessionDeviceNotifier.SessionDeviceChanged.OfType<SessionDeviceRemovedNotification>().Subscribe(d => cache.TryRemove(d.SerialNumber, out _));
        }

        public async Task<Device> GetDeviceAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber, nameof(serialNumber));
            // GetAsync may fall back to the camera's own serial, in which case the created device
            // is the camera itself.
            var rvpSerial = (SerialNumber)await GetAsync(serialNumber, ct);
            return deviceFactory.Create(rvpSerial);
        }

        public async Task<SerialNumber> GetAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber, nameof(serialNumber));

            // Each early exit returns the camera's own serial uncached, so the same checks run
            // again on the next call.
            if (!siteService.TryGetCurrentSite(out var site))
            {
                Log.Warn("No current site.");
                return serialNumber;
            }

            if (!deviceIdStore.TryGet(serialNumber, out var deviceId))
            {
                Log.Warn($"Unable to find device, using default '{serialNumber}'");
                return serialNumber;
            }

            // The cache is consulted only after the site and id-store checks pass, so a cached
            // entry is ignored while there is no current site.
            if (cache.TryGetValue(serialNumber, out var rvpSerial))
            {
                Log.Debug(string.Format(CultureInfo.InvariantCulture, "Found recorded video provider for {0} in the in-memory cache. Recorded video provider: {1}.", serialNumber, rvpSerial));
                return rvpSerial;
            }

            var deviceResult = await devicesClientWrapper.GetDeviceAsync(serialNumber, ct);
            // A failed device query or a blank provider id both send the lookup to the finder
            // search instead.
            if (!deviceResult.TryGetResult(out NorraRiaDeviceInfo norraRiaDeviceInfo) || string.IsNullOrWhiteSpace(norraRiaDeviceInfo.RecordedVideoProvider))
            {
                return await FindRecordedVideoProviderAsync(serialNumber, ct);
            }

            var rvpDeviceId = norraRiaDeviceInfo.RecordedVideoProvider;
            Log.Debug($"Recorded video provider for '{serialNumber}' has id '{rvpDeviceId}'");

            // A device listed as its own provider is accepted, except when its hardware is a mini
            // camera; in that case the finder search runs instead.
            if (norraRiaDeviceInfo.Id == rvpDeviceId)
            {
                var deviceInfo = await deviceInfoCache.GetDeviceInfoAsync(norraRiaDeviceInfo.SerialNumber);
                if (HardwareSupport.IsMiniCamera(deviceInfo.HardwareId))
                {
                    return await FindRecordedVideoProviderAsync(serialNumber, ct);
                }
            }


            // The provider is stored by device id and must be translated back to a serial through
            // the id store.
            if (!deviceIdStore.TryGetById(rvpDeviceId, out rvpSerial))
            {
                Log.Warn($"Could not find recorded video provider, using default '{serialNumber}'");
                return serialNumber;
            }

            // Overwrites any earlier entry, so the latest cloud value wins.
            cache.AddOrUpdate(serialNumber, addValue: rvpSerial, updateValueFactory: (k, v) => rvpSerial);
            Log.Debug($"Recorded video provider for '{serialNumber}' is '{rvpSerial}'");
            return rvpSerial;
        }

        public async Task<bool> AddOrUpdateAsync(SerialNumber serialNumber, SerialNumber rvpSerialNumber, CancellationToken ct)
        {
            Parameter.Requires(!serialNumber.IsEmpty);
            Parameter.Requires(!rvpSerialNumber.IsEmpty);

            Log.Info($"Saving recorded video provider for device {serialNumber}. RVP: {rvpSerialNumber}");

            // update rvp device in connect cloud
            if (!siteService.TryGetCurrentSite(out var site))
            {
                Log.Warn("No current site.");
                return false;
            }

            if (!deviceIdStore.TryGet(serialNumber, out var deviceId))
            {
                Log.Warn($"Could not find device {serialNumber} in the device id store.");
                return false;
            }

            if (!deviceIdStore.TryGet(rvpSerialNumber, out var rvpId))
            {
                Log.Warn($"Could not find device {rvpSerialNumber} in Cloud Bridge cache.");
                return false;
            }

            // The cache is updated before the cloud call, so even when the update fails the map
            // already holds the new provider.
            cache.AddOrUpdate(serialNumber, addValue: rvpSerialNumber, updateValueFactory: (k, v) => rvpSerialNumber);
            // The current site's id is passed as the folder of the device being updated.
            var setRecordedVideoProvider = await devicesClientWrapper.UpdateDeviceAsync(
                serialNumber: serialNumber,
                folderId: site.Id,
                ct: ct,
                recordedVideoProvider: rvpId);

            if (!setRecordedVideoProvider)
            {
                Log.Warn($"Could not set recorded video provider {rvpId} for camera {serialNumber}");
            }

            return setRecordedVideoProvider;
        }

        private async Task<string> FindRecordedVideoProviderAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            // The finder is called without the cancellation token, so this step cannot be
            // cancelled through ct.
            var rvpSerial = await recordedVideoProviderFinder.TryFindAsync(serialNumber);
            if (string.IsNullOrWhiteSpace(rvpSerial))
            {
                Log.Debug($"Could not find recorded video provider, using default '{serialNumber}'.");
                return serialNumber;
            }

            Log.Info($"Found recorded video provider: '{rvpSerial}'.");

            // The associated recorded video provider might be changed even if there is no change made via APIs
            if (currentUserAccessLevelService.CurrentUserAccessLevel == UserAccessLevel.Administrator)
            {
                await AddOrUpdateAsync(serialNumber, rvpSerial, ct);
            }

            return rvpSerial;
        }
    }
}
