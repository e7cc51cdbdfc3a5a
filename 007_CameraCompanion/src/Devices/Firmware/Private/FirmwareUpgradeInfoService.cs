/*
 * Keeps the number of current-site devices that the firmware service reports as able to deploy
 * firmware, minus devices already triggered by this client, and publishes it through a subject
 * that starts at zero. Start wires three triggers: log-out resets the state and count, while
 * session device additions or removals and triggered-device changes are throttled and each start a
 * refresh. Every refresh, whether from RefreshAsync or GetDevicesWithAvailableUpgradesAsync, runs
 * under one async lock, reads the triggered set, fetches firmware status for the current site,
 * updates FirmwareUpgradeCheckState and pushes the new count. After Dispose, counts are no longer
 * published.
 */
namespace CameraCompanion.Devices.Firmware.Private
{
    using System;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Threading;
    using System.Threading.Tasks;
    using JetBrains.Annotations;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using global::NorraRia.Firmware;
    using Sites.LogIn;
    using Wrappers.Connect.Firmware;

    /// <inheritdoc cref="IFirmwareUpgradeInfoService" />
    [SingleInstanceAttribute]
    internal sealed class FirmwareUpgradeInfoService : IFirmwareUpgradeInfoService, IDisposable, IFirmwareUpgradeRefresh
    {
        /// <summary>
        /// Quiet period for Throttle: a burst of device changes yields a single refresh 300 ms
        /// after the last change in the burst.
        /// </summary>
        private static readonly TimeSpan RefreshCallDelay = TimeSpan.FromMilliseconds(300);

        /// <summary>
        /// Serialises refreshes so that fetch, filtering and count publication of two triggers
        /// never interleave; a later call waits for the earlier one to finish.
        /// </summary>
        private readonly AsyncLock asyncLock = new AsyncLock();
        private readonly ILogOutService logOutService;
        private readonly IDeviceService deviceService;
        private readonly Session.ISessionDeviceNotifier sessionDeviceNotifier;
        private readonly IFirmwareTriggeredStateService firmwareTriggeredStateService;
        private readonly Sites.ISiteService siteService;
        private readonly IFirmwareClientWrapper firmwareClientWrapper;

        /// <summary>
        /// Holds the latest count, starting at 0, and replays it to each new subscriber.
        /// </summary>
        private readonly BehaviorSubject<int> availableFirmwareUpgradeSubject;

        /// <summary>
        /// Guards the two subscription fields and the subject's disposal between Start and Dispose.
        /// </summary>
        private readonly object subscriptionLock = new object();

        private IDisposable sessionDeviceChangedSubscription;
        private IDisposable triggeredDeviceFirmwareSubscription;

        public FirmwareUpgradeInfoService(
            ILogOutService logOutService,
            IDeviceService deviceService,
            Session.ISessionDeviceNotifier sessionDeviceNotifier,
            IFirmwareTriggeredStateService firmwareTriggeredStateService,
            Sites.ISiteService siteService,
            IFirmwareClientWrapper firmwareClientWrapper)
        {
            this.logOutService = logOutService;
            this.deviceService = deviceService;
            this.sessionDeviceNotifier = sessionDeviceNotifier;
            this.firmwareTriggeredStateService = firmwareTriggeredStateService;
            this.siteService = siteService;
            this.firmwareClientWrapper = firmwareClientWrapper;

            this.availableFirmwareUpgradeSubject = new BehaviorSubject<int>(0);
        }

        /// <inheritdoc />
        public FirmwareUpgradeCheckState FirmwareUpgradeCheckState { get; private set; }

        /// <inheritdoc />
        public void Start()
        {
            lock (this.subscriptionLock)
            {
                this.logOutService.LoggingOut += this.HandleLogOut;

                // Disposing the previous subscription before replacing it keeps a repeated Start
                // from leaving two live subscriptions on this stream.
                this.sessionDeviceChangedSubscription?.Dispose();
                // Only device additions and removals lead to a refresh; other session device
                // notifications are dropped. The refresh task is not awaited here; it is handed to
                // FailOnFaulted.
                this.sessionDeviceChangedSubscription = this.sessionDeviceNotifier.SessionDeviceChanged
                    .Where(n => n is Session.Notifications.SessionDeviceAddedNotification || n is Session.Notifications.SessionDeviceRemovedNotification)
                    .Throttle(RefreshCallDelay)
                    .Subscribe(_ => this.RefreshAsync().FailOnFaulted());

                this.triggeredDeviceFirmwareSubscription?.Dispose();
                // Any change to the triggered set refreshes, because that set decides which
                // devices are left out of the count.
                this.triggeredDeviceFirmwareSubscription = this.firmwareTriggeredStateService.DevicesChanged
                    .Throttle(RefreshCallDelay)
                    .Subscribe(_ => this.RefreshAsync().FailOnFaulted());
            }
        }

        /// <inheritdoc />
        [NotNull]
        public IObservable<int> AvailableFirmwareUpgradeChanged => this.availableFirmwareUpgradeSubject;

        /// <summary>
        /// Does the same work as RefreshAsync but returns the filtered list, so calling it also
        /// publishes a new count.
        /// </summary>
        public Task<IImmutableList<FirmwareUpgradeDevice>> GetDevicesWithAvailableUpgradesAsync()
        {
            return this.GetDevicesWithAvailableUpgradesAndNotifyAsync();
        }

        public async Task RefreshAsync()
        {
            await this.GetDevicesWithAvailableUpgradesAndNotifyAsync();
        }

        /// <inheritdoc />
        public void Dispose()
        {
            lock (this.subscriptionLock)
            {
                // Once disposed, NotifyNumberOfAvailableUpgrades sees IsDisposed and returns, so
                // later refreshes or log-outs don't push to it.
                this.availableFirmwareUpgradeSubject.Dispose();

                this.sessionDeviceChangedSubscription?.Dispose();
                this.triggeredDeviceFirmwareSubscription?.Dispose();
                this.sessionDeviceChangedSubscription = null;
                this.triggeredDeviceFirmwareSubscription = null;
            }
        }

        private async Task<IImmutableList<FirmwareUpgradeDevice>> GetDevicesWithAvailableUpgradesAndNotifyAsync()
        {
            using (await this.asyncLock.LockAsync(CancellationToken.None))
            {
                // Example: if the service reports devices A, B and C as upgradable and B is in the
                // triggered set, the list holds A and C and the count published is 2.
                var devicesTriggeredByClient = this.firmwareTriggeredStateService.GetTriggeredDevices();
                IImmutableList<FirmwareUpgradeDevice> allDevices = (await this.GetDevicesWithNewFirmwareAvailableAsync())
                    .Where(firmwareUpgradeDevice => !devicesTriggeredByClient.Contains(firmwareUpgradeDevice.SerialNumber))
                    .ToImmutableArray();

                // Published on failure too, where the list is empty and the count becomes 0.
                this.NotifyNumberOfAvailableUpgrades(allDevices.Count);
                return allDevices;
            }
        }

        private async Task<IImmutableList<FirmwareUpgradeDevice>> GetDevicesWithNewFirmwareAvailableAsync()
        {
            // With no current site, the check counts as failed and the empty result drives the
            // published count to 0.
            if (!this.siteService.TryGetCurrentSite(out var currentSite))
            {
                this.FirmwareUpgradeCheckState = FirmwareUpgradeCheckState.Failed;
                Log.Debug($"Current site is null.");
                return ImmutableArray<FirmwareUpgradeDevice>.Empty;
            }

            // Not cancellable, so the async lock is held until the firmware service call returns.
            var firmwareStatusList = await this.firmwareClientWrapper.GetFirmwareStatusAsync(currentSite.Id, CancellationToken.None);

            // A null list is handled like a missing site: state Failed and an empty result.
            if (firmwareStatusList == null)
            {
                this.FirmwareUpgradeCheckState = FirmwareUpgradeCheckState.Failed;
                Log.Warn($"Failed to retrieve available firmwares.");
                return ImmutableArray<FirmwareUpgradeDevice>.Empty;
            }

            // Set as soon as any list comes back, including an empty one.
            this.FirmwareUpgradeCheckState = FirmwareUpgradeCheckState.Successful;

            // A device counts only if some status entry matches its id and can deploy firmware; devices
            // the service does not report are left out.
            return this.deviceService.GetDevices()
                .Where(d => firmwareStatusList.Any(fs => fs.DeviceId == (string)d.Id && fs.Status == FirmwareStatus.CanDeployFirmware))
                .Select(CreateDevice)
                .ToImmutableArray();
        }

        /// <summary>
        /// Handles the log-out service's LoggingOut event; it resets state and count directly,
        /// without a fetch.
        /// </summary>
        private void HandleLogOut(object sender, EventArgs e)
        {
            this.FirmwareUpgradeCheckState = FirmwareUpgradeCheckState.NoCheckDone;
            this.NotifyNumberOfAvailableUpgrades(0);
        }

        /// <summary>
        /// Non-fatal exceptions from OnNext, including those thrown by subscribers' handlers, are
        /// swallowed so a refresh or log-out does not fail because of them.
        /// </summary>
        private void NotifyNumberOfAvailableUpgrades(int numberOfAvailableUpgrades)
        {
            try
            {
                if (this.availableFirmwareUpgradeSubject.IsDisposed)
                {
                    Log.Debug($"{nameof(this.availableFirmwareUpgradeSubject)} is disposed.");
                    return;
                }

                this.availableFirmwareUpgradeSubject.OnNext(numberOfAvailableUpgrades);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
            }
        }

        /// <summary>
        /// Maps a device to the upgrade record, using its Model as the model name.
        /// </summary>
        private static FirmwareUpgradeDevice CreateDevice(CompanionDevice d)
        {
            return new FirmwareUpgradeDevice(d.SerialNumber, d.Model, d.ProductType);
        }
    }
}
