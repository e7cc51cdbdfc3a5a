/*
 * Drives the list of devices offered for a firmware upgrade. On first load it turns the incoming
 * upgrade devices into toggle-button view models. After that it keeps CanUpgrade, IsAllSelected
 * and AnyNvrToUpgrade in step with the buttons' selection and readiness. Handlers attached in
 * OnLoaded and removed in OnUnloaded route button property changes, device state changes and
 * collection selection changes into UpdateSelection or OnDeviceStateChanged. UpgradeDevicesAsync
 * triggers an upgrade for each selected device at the same time, publishes a notification for each
 * device it finds, and shows one warning if any trigger failed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Wrappers.Connect.Firmware;
using Common;
using Common.Mediating;
using Common.Telemetering;
using Resources = CameraCompanion.Properties.Resources;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{    
    internal class AvailableUpgradesViewModel : ViewModelBase, IUpgradeContentViewModel
    {
        /// <summary>
        /// Input list from the dialog service; it is read only when OnLoaded finds
        /// UpgradableDevices empty.
        /// </summary>
        private readonly IReadOnlyList<FirmwareUpgradeDevice> upgradeDevices;
        private readonly IDeviceButtonFactory deviceButtonFactory;
        private readonly IDeviceService deviceService;
        private readonly IFirmwareClientWrapper firmwareClientWrapper;
        private readonly IViewService viewService;
        private readonly IMediator mediator;

        public AvailableUpgradesViewModel(
            IReadOnlyList<FirmwareUpgradeDevice> upgradeDevices,
            IDeviceButtonFactory deviceButtonFactory,
            IDeviceService deviceService,
            IFirmwareClientWrapper firmwareClientWrapper,
            IViewService viewService,
            IMediator mediator)
        {
            this.upgradeDevices = upgradeDevices;
            this.deviceButtonFactory = deviceButtonFactory;
            this.deviceService = deviceService;
            this.firmwareClientWrapper = firmwareClientWrapper;
            this.viewService = viewService;
            this.mediator = mediator;
            // The select-all command runs ToggleSelectAll. The button collection stays empty, and
            // AnyNvrToUpgrade stays Collapsed, until OnLoaded fills and computes them.
            SelectAllCommand = new RelayCommand(ToggleSelectAll);
            UpgradableDevices = new SelectableCollection<IDeviceToggleButtonViewModel>();
            AnyNvrToUpgrade = Visibility.Collapsed;
        }

        public bool CanUpgrade
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public Visibility AnyNvrToUpgrade
        {
            get => Get<Visibility>();
            private set => Set(value);
        }

        public bool IsAllSelected
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public ICommand SelectAllCommand { get; }

        public SelectableCollection<IDeviceToggleButtonViewModel> UpgradableDevices { get; }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Buttons are created on the first load, so handlers are attached here and detached in
            // OnUnloaded.
            if (!UpgradableDevices.Any())
            {
                UpgradableDevices.AddRange(deviceButtonFactory.CreateViewModels(upgradeDevices.ToImmutableArray()));
            }
            foreach (var upgradableDevice in UpgradableDevices)
            {
                upgradableDevice.PropertyChanged += UpgradableDevicePropertyChangedHandler;
                upgradableDevice.DeviceStateChanged += OnDeviceStateChanged;
            }

            // UpdateSelection runs first, then IsAllSelected is forced to true, so the select-all
            // box starts checked whatever selection UpdateSelection found.
            UpdateAnyNvrToUpgrade();
            UpdateSelection();
            IsAllSelected = true;
            UpgradableDevices.SelectionChanged += SelectionStateChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            foreach (var upgradableDevice in UpgradableDevices)
            {
                upgradableDevice.DeviceStateChanged -= OnDeviceStateChanged;
                upgradableDevice.PropertyChanged -= UpgradableDevicePropertyChangedHandler;
            }

            UpgradableDevices.SelectionChanged -= SelectionStateChanged;
        }

        public async Task UpgradeDevicesAsync()
        {
            Log.Info("Starting firmware upgrade for: {0}", string.Join(", ", UpgradableDevices.SelectedItems.Select(x => x.SerialNumber)));
            // Task.WhenAll starts every trigger before awaiting any, so the devices are triggered
            // at the same time. The results keep the order of SelectedItems, and an exception from
            // any trigger surfaces from this await.
            var results = await Task.WhenAll(UpgradableDevices.SelectedItems.Select(item => TriggerUpgradeAsync(item.SerialNumber)));

            var allSuccess = results.All(success => success);
            if (allSuccess)
            {
                return;
            }

            // Reached only when at least one trigger returned false. One warning is shown however
            // many failed: results [true, false, false] give a single message box.
            var viewResult =
                viewService.ShowMessageBoxWithTelemetry(
                    Resources.FirmwareUpgrade_UpgradeFailedWarningMessage,
                    Resources.FirmwareUpgrade_UpgradeFailedWarningCaption,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning,
                    TelemetryResources.FirmwareUpgradeFailed);
            Log.Info(viewResult);
        }

        /// <summary>
        /// Looks up the session device by serial number and triggers its upgrade by device Id, with
        /// no cancellation. Each device found produces one UpgradeTriggeredNotification carrying
        /// the success flag.
        /// </summary>
        private async Task<bool> TriggerUpgradeAsync(SerialNumber serialNumber)
        {
            if (deviceService.TryGetDevice(serialNumber, out var device))
            {
                var success = await firmwareClientWrapper.TriggerAvailableUpgradeAsync((string)device.Id, CancellationToken.None);
                Log.Info($"Firmware upgrade trigger of {serialNumber} {(success ? "succeeded" : "failed")}.");
                mediator.NotifyNewData(new UpgradeTriggeredNotification(serialNumber, success));
                return success;
            }
            Log.Warn($"Unable to trigger firmware upgrade {serialNumber} not found in session.");
            return true; // Nothing to cancel, do not return false
        }

        private void UpgradableDevicePropertyChangedHandler(object sender, PropertyChangedEventArgs args)
        {
            UpdateSelection();
        }

        /// <summary>
        /// Flips the selection of Ready devices only. With IsAllSelected true and two Ready
        /// devices, both become unselected, while Busy or Inaccessible devices keep their state.
        /// IsAllSelected is not written here in that case; it changes when UpdateSelection next
        /// runs from a handler attached in OnLoaded. With no Ready device only the flag flips, and
        /// the flag later decides whether OnDeviceStateChanged selects devices as they become
        /// Ready.
        /// </summary>
        private void ToggleSelectAll()
        {
            var currentSelectionState = IsAllSelected;
            var readyDevices = GetReadyUpgradableDevices();
            if (readyDevices.Any())
            {
                foreach (var device in readyDevices)
                {
                    device.IsSelected = !currentSelectionState;
                }
            }
            else
            {
                IsAllSelected = !IsAllSelected;
            }
        }

        private void SelectionStateChanged(object sender, SelectionStateChangedEventArgs args)
        {
            UpdateSelection();
        }

        private void UpdateAnyNvrToUpgrade()
        {
            // Visible when any button's product type is PritaRo, otherwise Hidden. In WPF, Hidden
            // still reserves layout space, unlike the Collapsed value set in the constructor.
            AnyNvrToUpgrade = UpgradableDevices.Any(device => device.DeviceModelInfo.ProductType == ProductType.PritaRo)
                ? Visibility.Visible
                : Visibility.Hidden;
        }

        private void UpdateSelection()
        {
            // CanUpgrade counts every selected device, Ready or not, while IsAllSelected looks at
            // Ready devices only. Two Ready devices with one selected give CanUpgrade true and
            // IsAllSelected false. With no Ready device, IsAllSelected keeps its previous value.
            CanUpgrade = UpgradableDevices.Any(device => device.IsSelected);
            var upgradableDevices = GetReadyUpgradableDevices();
            if (upgradableDevices.Any())
            {
                IsAllSelected = upgradableDevices.All(device => device.IsSelected);
            }
        }

        private void OnDeviceStateChanged(object sender, DeviceStateChangedEventArgs deviceStateChangedEventArgs)
        {
            // If readyness is prompting state change, make sure to select device in selection if "select all" is checked
            var viewModel = (IDeviceToggleButtonViewModel)sender;
            // A device leaving Ready is always deselected; one entering Ready is selected only
            // while select-all is on.
            viewModel.IsSelected = IsAllSelected && deviceStateChangedEventArgs.NewState == DeviceState.Ready;
        }

        private IReadOnlyList<IDeviceToggleButtonViewModel> GetReadyUpgradableDevices()
        {
            // ToList fixes a snapshot, so callers that set IsSelected while iterating do not walk
            // a live query.
            return UpgradableDevices.Where(device => device.DeviceState == DeviceState.Ready).ToList();
        }
    }
}
