/*
 * Exposes to the view the number of devices with an available firmware upgrade. When the view
 * loads, it subscribes to the upgrade-count stream of the info service; each value that arrives is
 * stored in the bound property and then raises change notification for every property. Unloading
 * disposes that subscription.
 */
namespace CameraCompanion.Devices.Firmware.Private
{
    using System;
    using Telvonex.UI.Mvvm;

    internal class FirmwareUpgradeCountViewModel : ViewModelBase
    {
        private readonly IFirmwareUpgradeInfoService firmwareUpgradeInfoService;

        private IDisposable availableUpgradesSubscription;

        public FirmwareUpgradeCountViewModel(IFirmwareUpgradeInfoService firmwareUpgradeInfoService)
        {
            this.firmwareUpgradeInfoService = firmwareUpgradeInfoService;
        }

        public int NumberOfDevicesWithAvailableUpgrade
        {
            get => this.Get<int>();
            private set => this.Set(value);
        }

        public override void OnLoaded()
        {
            // OnUnloaded disposes the subscription stored here, so the two calls are expected in
            // load-then-unload order.
            this.availableUpgradesSubscription = this.firmwareUpgradeInfoService.AvailableFirmwareUpgradeChanged.Subscribe(this.OnAvailableUpgradesUpdated);
        }

        public override void OnUnloaded()
        {
            this.availableUpgradesSubscription.Dispose();
            base.OnUnloaded();
        }

        private void OnAvailableUpgradesUpdated(int availableUpgrades)
        {
            this.NumberOfDevicesWithAvailableUpgrade = availableUpgrades;
            this.NotifyAllPropertiesChanged();
        }
    }
}
