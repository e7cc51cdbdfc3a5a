/*
 * View model for a remove-site control. Its command removes the current site and, when removal
 * reports success, logs out and then shows the sign-in page. Removal is enabled only while no
 * device is waiting on a triggered firmware upgrade and no device is in maintenance. OnLoaded sets
 * the waiting flag and subscribes to both change streams. OnUnloaded disposes those subscriptions,
 * so the flags track changes only between the two calls.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Localization.Translation;
using Telvonex.UI.Mvvm;
using CameraCompanion.ApplicationWindow;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.Status;
using CameraCompanion.Sites.LogIn;

namespace CameraCompanion.Sites.RemoveSite.Private
{
    [Translated]
    [SingleInstance]
    internal class RemoveSiteControlViewModel : ViewModelBase
    {
        private readonly IRemoveSiteService removeSiteService;
        private readonly ILogOutService logOutService;
        private readonly IMainWindowContentSelector mainWindowContentSelector;
        private readonly IMaintenanceStatusService maintenanceStatusService;
        private readonly IFirmwareTriggeredStateService firmwareTriggeredStateService;
        /// <summary>
        /// Cached flags read by CanExecuteRemoveSite and kept up to date by the subscriptions made
        /// in OnLoaded.
        /// </summary>
        private bool anyDeviceAwaitingMaintenance;
        private bool anyDeviceInMaintenance;
        private IDisposable? firmwareTriggeredSubscription;
        private IDisposable? deviceMaintenanceSubscription;

        public RemoveSiteControlViewModel(IRemoveSiteService removeSiteService, ILogOutService logOutService, IMainWindowContentSelector mainWindowContentSelector, IMaintenanceStatusService maintenanceStatusService, IFirmwareTriggeredStateService firmwareTriggeredStateService)
        {
            this.removeSiteService = removeSiteService;
            this.logOutService = logOutService;
            this.mainWindowContentSelector = mainWindowContentSelector;
            this.maintenanceStatusService = maintenanceStatusService;
            this.firmwareTriggeredStateService = firmwareTriggeredStateService;
            RemoveSiteCommandAsync = new RelayCommandAsync(RemoveSiteAsync, CanExecuteRemoveSite);
        }

        public IAsyncCommand RemoveSiteCommandAsync { get; }

        public override void OnLoaded()
        {
            // Read once before subscribing, so the flag is correct even if DevicesChanged does not
            // emit a value on subscription.
            anyDeviceAwaitingMaintenance = firmwareTriggeredStateService.GetTriggeredDevices().Any();
            firmwareTriggeredSubscription =
                firmwareTriggeredStateService.DevicesChanged.Subscribe(_ => HandleFirmwareUpgradeTriggered());
            deviceMaintenanceSubscription =
                maintenanceStatusService.AnyDeviceInMaintenance.Subscribe(HandleDeviceInMaintenance);
        }

        public override void OnUnloaded()
        {
            // Setting each field to null after disposing means a repeated OnUnloaded does nothing,
            // and a later OnLoaded subscribes again from scratch.
            firmwareTriggeredSubscription?.Dispose();
            firmwareTriggeredSubscription = null;
            deviceMaintenanceSubscription?.Dispose();
            deviceMaintenanceSubscription = null;
        }

        private async Task RemoveSiteAsync()
        {
            // A false result leaves the user logged in and on the current page.
            if (await removeSiteService.RemoveCurrentSiteAsync(this))
            {
                // The order matters: the sign-in page is shown only after LogOutAsync has
                // completed.
                await logOutService.LogOutAsync();
                await mainWindowContentSelector.ShowSignInPageAsync();
            }
        }

        private void HandleFirmwareUpgradeTriggered()
        {
            anyDeviceAwaitingMaintenance = firmwareTriggeredStateService.GetTriggeredDevices().Any();
        }

        private void HandleDeviceInMaintenance(AnyDeviceInMaintenanceNotification notification)
        {
            anyDeviceInMaintenance = notification.IsInMaintenance;
        }

        private bool CanExecuteRemoveSite()
        {
            // Both conditions must be clear; for example, one device waiting on a firmware upgrade
            // disables removal even when no device is in maintenance.
            return !anyDeviceAwaitingMaintenance && !anyDeviceInMaintenance;
        }
        }
}
