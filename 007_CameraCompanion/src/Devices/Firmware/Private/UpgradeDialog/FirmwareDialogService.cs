/*
 * Opens the firmware upgrade dialog. It first asks the upgrade-info service, behind a progress
 * dialog, for devices with available upgrades. It then picks one of three content view models and
 * puts it on the injected dialog view model before showing the dialog. The content is a no-contact
 * view when the check failed, a no-upgrades view when the list is empty, and otherwise an
 * available-upgrades view built from that list. Content view models come from factory delegates,
 * so each call of ShowDialogAsync asks a factory for its content.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CameraCompanion.Common.UI.Progress;
using CameraCompanion.Devices.Firmware;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal class FirmwareDialogService : IFirmwareDialogService
    {
        private readonly IFirmwareUpgradeDialogViewModel firmwareUpgradeDialogViewModel;
        private readonly IFirmwareUpgradeInfoService firmwareUpgradeInfoService;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly Func<NoContactViewModel> noContactViewModelProvider;
        private readonly Func<NoUpgradesViewModel> noUpdatesAvailableViewModelProvider;
        /// <summary>
        /// Factory that takes the device list; the list becomes the AvailableUpgradesViewModel
        /// input it reads on first load.
        /// </summary>
        private readonly Func<IReadOnlyList<FirmwareUpgradeDevice>, AvailableUpgradesViewModel> availableUpdatesViewModelProvider;

        public FirmwareDialogService(
            IFirmwareUpgradeDialogViewModel firmwareUpgradeDialogViewModel,
            IFirmwareUpgradeInfoService firmwareUpgradeInfoService,
            IViewService viewService,
            IProgressService progressService,
            Func<NoContactViewModel> noContactViewModelProvider,
            Func<NoUpgradesViewModel> noUpdatesAvailableViewModelProvider,
            Func<IReadOnlyList<FirmwareUpgradeDevice>, AvailableUpgradesViewModel> availableUpdatesViewModelProvider)
        {
            this.firmwareUpgradeDialogViewModel = firmwareUpgradeDialogViewModel;
            this.firmwareUpgradeInfoService = firmwareUpgradeInfoService;
            this.viewService = viewService;
            this.progressService = progressService;
            this.availableUpdatesViewModelProvider = availableUpdatesViewModelProvider;
            this.noContactViewModelProvider = noContactViewModelProvider;
            this.noUpdatesAvailableViewModelProvider = noUpdatesAvailableViewModelProvider;
        }

        public async Task ShowDialogAsync()
        {
            Log.Info($"ControlEvent - ShowDialogAsync.");
            var availableUpgrades = await CheckAvailableUpdatesAsync();
            // Content is assigned before ShowDialog so the dialog opens with it. The same dialog
            // view model field receives new content on every call.
            firmwareUpgradeDialogViewModel.UpgradeContentViewModel = CreateContent(availableUpgrades);
            Log.Info("Showing firmware dialog.");
            var showDialogResult = viewService.ShowDialog<FirmwareUpgradeDialog>(firmwareUpgradeDialogViewModel);
            Log.Info($"Firmware dialog closed: {showDialogResult}.");
        }

        private async Task<IReadOnlyList<FirmwareUpgradeDevice>> CheckAvailableUpdatesAsync()
        {
            // The upgrade query starts when its task is created here. The progress dialog shows
            // the title and checking text while that task is awaited.
            return await progressService.ShowProgressDialogAsync(firmwareUpgradeInfoService.GetDevicesWithAvailableUpgradesAsync(),
                Properties.Resources.FirmwareUpgradeConfirmation_Title,
                Properties.Resources.FirmwareUpgrade_Checking);
        }

        private IUpgradeContentViewModel CreateContent(IReadOnlyList<FirmwareUpgradeDevice> availableUpgrades)
        {
            // The failed check state is tested before the list, so a failed check shows the
            // no-contact view even when the returned list is empty.
            if (firmwareUpgradeInfoService.FirmwareUpgradeCheckState == FirmwareUpgradeCheckState.Failed)
            {
                return noContactViewModelProvider();
            }

            if (availableUpgrades.IsEmpty())
            {
                return noUpdatesAvailableViewModelProvider();
            }

            return availableUpdatesViewModelProvider(availableUpgrades);
        }
    }
}
