/*
 * Answers whether a device offers a given API, keeping per serial number the descriptions from the
 * first successful retrieval. IsApiAvailableAsync reads the cache without locking, then takes the
 * configuration lock for the serial number and checks again before it fetches, so concurrent
 * callers waiting on that lock reuse the first result. Only successful responses are cached; a 404
 * from discovery gives false and leaves nothing behind, so the next call tries again. Start
 * subscribes to four notification streams that evict entries: completed firmware installs, wizard
 * firmware upgrades, removed session devices, and sign-out, which clears everything. Dispose ends
 * those subscriptions.
 */
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.ApplicationStartup.Services;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Contracts;
using CameraCompanion.Common.Service;
using CameraCompanion.Configuration;
using CameraCompanion.Devices.Firmware.Event;
using CameraCompanion.Session;
using CameraCompanion.SetupWizard.FirmwareUpgrade;
using Common;
using Common.Extensions;
using System.Reactive.Linq;
using Common.Mediating;
using System.Collections.Immutable;
using CameraCompanion.NorraRia.Users;
using CameraCompanion.Session.Notifications;

namespace CameraCompanion.Devices.Api.Private
{
    [SingleInstance]
    internal sealed class ApiService : IApiService, IAutoStartedPlugin, IDisposable
    {
        private readonly IFirmwareUpgradeEventNotifier firmwareUpgradeEventNotifier;
        private readonly ISessionDeviceNotifier sessionDeviceNotifier;
        private readonly IMediator mediator;
        private readonly IDeviceService deviceService;
        private readonly IConfigurationLocker<string> configurationLocker;
        private readonly IApiDescriptionsRetriever apiDescriptionsRetriever;
        /// <summary>
        /// Keyed by the serial number cast to string; it holds only descriptions that were
        /// retrieved successfully.
        /// </summary>
        private readonly ConcurrentDictionary<string, IApiDescriptions> cachedSuccessfulResponses = new ConcurrentDictionary<string, IApiDescriptions>();
        private IDisposable wizardFirmwareUpgradeSubscription;
        private IDisposable connectFirmwareUpgradeSubscription;
        private IDisposable sessionDeviceSubscription;
        private IDisposable signOutSubscription;

        public ApiService(
            IApiDescriptionsRetriever apiDescriptionsRetriever,
            IFirmwareUpgradeEventNotifier firmwareUpgradeEventNotifier,
            ISessionDeviceNotifier sessionDeviceNotifier,
            IMediator mediator,
            IDeviceService deviceService,
            IConfigurationLocker<string> configurationLocker)
        {
            this.firmwareUpgradeEventNotifier = firmwareUpgradeEventNotifier;
            this.sessionDeviceNotifier = sessionDeviceNotifier;
            this.mediator = mediator;
            this.deviceService = deviceService;
            this.configurationLocker = configurationLocker;
            this.apiDescriptionsRetriever = apiDescriptionsRetriever;
        }

        public async Task<bool> IsApiAvailableAsync(Device device, string apiId, CancellationToken ct, Version minVersion = null)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(apiId);

            // The fast path does no locking, because a cached entry stays valid until one of the
            // Start subscriptions removes it.
            if (cachedSuccessfulResponses.TryGetValue((string)device.SerialNumber, out var cachedApiDescriptions))
            {
                return cachedApiDescriptions.HasApi(apiId, minVersion);
            }

            // The lock is keyed by the serial number, so callers for the same device serialize
            // here.
            using (await configurationLocker.LockAsync((string)device.SerialNumber, ct))
            {
                // Let's make sure the response has not been cached
                // by a parallelly executing request made while
                // this task was waiting for the configuration
                // to unlock.
                if (cachedSuccessfulResponses.TryGetValue((string)device.SerialNumber, out var secondCachedApiDescriptions))
                {
                    return secondCachedApiDescriptions.HasApi(apiId, minVersion);
                }

                var serviceResponse = await GetApiDescriptionsAsync(device, ct);

                if (serviceResponse.TryGetResult(out var apiDescriptions))
                {
                    // While the lock is held and after the second check, no entry should exist,
                    // and TryAdd would not overwrite one anyway.
                    cachedSuccessfulResponses.TryAdd((string)device.SerialNumber, apiDescriptions);
                    return apiDescriptions.HasApi(apiId, minVersion);
                }
            }

            // This point is reached only when retrieval returned the failed response for a 404.
            // Other exceptions have already propagated out of GetApiDescriptionsAsync.
            return false;
        }

        public void Start()
        {
            // Firmware events carry a device id rather than a serial number, so the id is resolved
            // through deviceService first. If the device is unknown, nothing is evicted.
            connectFirmwareUpgradeSubscription = firmwareUpgradeEventNotifier.FirmwareUpgradeEvent
                .Where(f => f.State == global::NorraRia.Firmware.FirmwareInstallState.Completed)
                .Subscribe(n =>
                {
                    if(deviceService.TryGetDeviceById(n.DeviceId, out var device))
                    {
                        ClearCache(device.SerialNumber);
                    }
                });

            wizardFirmwareUpgradeSubscription = mediator.DataObservable<FirmwareUpgradedNotification>().Subscribe(n => ClearCache(n.SerialNumber));
            sessionDeviceSubscription = sessionDeviceNotifier.SessionDeviceChanged.OfType<SessionDeviceRemovedNotification>().Subscribe(n => ClearCache(n.SerialNumber));
            // On sign-out every entry is cleared, not just those of one device.
            signOutSubscription = mediator.DataObservable<AccountChangedNotification>().Where(n => n.Action == AccountChangedAction.SignedOut).Subscribe(_ => ClearCache());
        }

        public void Dispose()
        {
            // Null-conditional calls let Dispose run safely when Start was never called.
            connectFirmwareUpgradeSubscription?.Dispose();
            wizardFirmwareUpgradeSubscription?.Dispose();
            sessionDeviceSubscription?.Dispose();
            signOutSubscription?.Dispose();
        }

        private async Task<ServiceResponse<IApiDescriptions>> GetApiDescriptionsAsync(Device device, CancellationToken ct)
        {
            try
            {
                var serviceInfo = await apiDescriptionsRetriever.GetAsync(device, ct);

                return new ServiceResponse<IApiDescriptions>(serviceInfo);
            }
            catch (VapixException exception) when (exception.IsWebExceptionWithHttpStatusNotFound())
            {
                Log.Info($"API discovery not available for {device}.");
                return ServiceResponse<IApiDescriptions>.FailedResponse;
            }
        }

        private void ClearCache(SerialNumber serialNumber)
        {
            Log.Debug($"Removing API descriptions for {serialNumber}.");
            cachedSuccessfulResponses.TryRemove((string)serialNumber, out _);
        }

        private void ClearCache()
        {
            Log.Info($"Removing all API descriptions.");
            cachedSuccessfulResponses.Clear();
        }
    }
}
