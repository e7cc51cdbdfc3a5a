/*
 * Drives the privacy mask tab. It turns the parsed mask collection into one view model per mask,
 * plus a shared color setting, and offers commands to add a mask, delete one and delete all. Each
 * command changes Masks first so the list reacts at once, then calls the privacy mask service, and
 * undoes its own change when the service reports failure. Every change to Masks is made under
 * syncLock. The tab is reported unsupported on multiple-port devices and on a listed door station
 * hardware family.
 */
using System;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras.ImageSettings.Private.Controls;
using CameraCompanion.Common.Service.Dialog.ContinueWarner;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Collections.Immutable;
    using Telvonex.Firmware;
    using Telvonex.Firmware.FirmwareInfo;

    internal sealed class PrivacyMaskSettingsGroupViewModel : ImageSettingsGroupViewModelBase<PrivacyMaskSettingsCollection>
    {
        private const string TelemetrySelectTabId = "privacy_mask_tab";

        private readonly Func<PrivacyMaskSettings, IRectangularMaskViewModel> maskWindowViewModelProvider;
        private readonly IPrivacyMaskService privacyMaskService;
        private readonly IPrivacyMaskSettingsFactory maskWindowFactory;
        private readonly IDoYouWantToContinueWarner doYouWantToContinueWarner;
        private readonly bool isSupported;

        /// <summary>
        /// Guards Masks and the index search in CalculateNextMaskIndex against each other.
        /// </summary>
        private readonly object syncLock = new object();

        private readonly ImageSourceIndex imageSourceIndex;
        private readonly int maxNumberOfMaskWindows;

        public PrivacyMaskSettingsGroupViewModel(ImageSettingsGroupParameters groupParameters, IImageSettingsGroupParser<PrivacyMaskSettingsCollection> parser, IPrivacyMaskSettingsViewModelProvider privacyMaskViewModelsProvider, Func<PrivacyMaskSettings, IRectangularMaskViewModel> maskWindowViewModelProvider, IPrivacyMaskService privacyMaskService, IPrivacyMaskSettingsFactory maskWindowFactory, IDoYouWantToContinueWarner doYouWantToContinueWarner)
            : base(groupParameters, parser)
        {
            this.maskWindowViewModelProvider = maskWindowViewModelProvider;
            this.privacyMaskService = privacyMaskService;
            this.maskWindowFactory = maskWindowFactory;
            this.doYouWantToContinueWarner = doYouWantToContinueWarner;

            // On a parse error the constructor stops here, leaving Color, Masks and the commands
            // null and isSupported false, so IsSupported reports false.
            if (ParseError)
            {
                return;
            }

            Color = privacyMaskViewModelsProvider.ProvideColorViewModel(ImageSettings);
            Masks = new ObservableCollection<IRectangularMaskViewModel>(ImageSettings.Settings.Select(maskWindowViewModelProvider));

            AddMaskWindowCommand = new AsyncCommand(AddMaskWindowExecuteAsync, AddMaskWindowCanExecute);
            // The parameter is the mask to remove; anything that is not a mask view model makes
            // the command do nothing.
            DeleteMaskWindowCommand = new RelayCommandAsync(DeleteMaskWindowExecuteAsync, null);
            DeleteAllMaskWindowsCommand = new AsyncCommand(DeleteAllMaskWindowsExecuteAsync, DeleteAllMaskWindowsCanExecute);

            imageSourceIndex = groupParameters.ImageSourceIndex;
            maxNumberOfMaskWindows = ImageSettings.MaxNumberOfMaskWindows;
            // Support needs both the parsed settings to allow it and the device to pass
            // IsDeviceSupported.
            isSupported = ImageSettings.IsSupported && IsDeviceSupported(groupParameters);
        }

        public override string Name => Properties.Resources.ImageSettings_PrivacyMask;

        public override string TabSelectionAutomationId => TelemetrySelectTabId;

        public override ImageSettingsGroup ImageSettingsGroup => ImageSettingsGroup.PrivacyMask;

        public override bool IsSupported => isSupported && base.IsSupported;

        public EnumImageSettingViewModel Color { get; }

        public ObservableCollection<IRectangularMaskViewModel> Masks { get; }

        public IAsyncCommand DeleteAllMaskWindowsCommand { get; }

        public IAsyncCommand AddMaskWindowCommand { get; }

        public IAsyncCommand DeleteMaskWindowCommand { get; }

        private async Task DeleteMaskWindowExecuteAsync(object parameter)
        {
            var maskWindow = parameter as IRectangularMaskViewModel;
            if (maskWindow == null)
            {
                return;
            }

            // Remove the mask to give feedback to the user directly, then remove it from the device and if it fails add it back to the masks.
            lock (syncLock)
            {
                Masks.Remove(maskWindow);
            }

            // The service takes an array of indexes. On failure the mask is added back at the end
            // of the list, not at its former position.
            if (!await privacyMaskService.DeleteMaskWindowsAsync(new[] { maskWindow.MaskIndex }))
            {
                lock (syncLock)
                {
                    Masks.Add(maskWindow);
                }
            }
        }

        /// <summary>
        /// Delete all is offered only while at least one mask exists.
        /// </summary>
        private bool DeleteAllMaskWindowsCanExecute()
        {
            return Masks.Any();
        }

        private async Task DeleteAllMaskWindowsExecuteAsync()
        {
            if (!ConfirmDeleteAll())
            {
                return;
            }

            // Indexes and view models are copied before clearing, because the rollback below must
            // restore them from these snapshots.
            var allMaskIndexes = Masks.Select(window => window.MaskIndex).ToArray();
            var maskWindowViewModels = Masks.ToImmutableList();

            // Remove all mask windows to give feedback to the user directly, then remove them from the device and if it fails add them back to the masks.
            lock (syncLock)
            {
                Masks.Clear();
            }

            if (!await privacyMaskService.DeleteMaskWindowsAsync(allMaskIndexes))
            {
                lock (syncLock)
                {
                    maskWindowViewModels.ForEach(Masks.Add);
                }
            }
        }

        private bool AddMaskWindowCanExecute()
        {
            // Adding is allowed only while fewer masks exist than the limit read from the parsed
            // settings.
            return Masks.Count < maxNumberOfMaskWindows;
        }

        private async Task AddMaskWindowExecuteAsync()
        {
            // The new mask uses the lowest free index and the parsed reference resolution, so its
            // default rectangle is centred in that grid.
            var newSettings = maskWindowFactory.CreateDefaultPrivacyMaskSettings(imageSourceIndex, CalculateNextMaskIndex(), ImageSettings.ReferenceResolution);
            var maskWindowViewModel = maskWindowViewModelProvider.Invoke(newSettings);

            // Add the mask to give feedback to the user directly, then add it to the device and if it fails remove it from the masks.
            lock (syncLock)
            {
                Masks.Add(maskWindowViewModel);
            }

            // If the service rejects the new mask, the same view model instance is removed again.
            if (!await privacyMaskService.AddMaskWindowAsync(newSettings))
            {
                lock (syncLock)
                {
                    Masks.Remove(maskWindowViewModel);
                }
            }
        }

        private MaskIndex CalculateNextMaskIndex()
        {
            // Searches upward from 0 for the first index that no current mask uses, so gaps are
            // reused: with masks 0, 1 and 3 the result is 2.
            uint maskIndex = 0;
            lock (syncLock)
            {
                while (Masks.Any(maskWindow => (uint)maskWindow.MaskIndex == maskIndex))
                {
                    maskIndex++;
                }
            }

            return (MaskIndex)maskIndex;
        }

        private bool ConfirmDeleteAll()
        {
            // A false result from the warner cancels the delete-all before anything is removed.
            return doYouWantToContinueWarner.Warn(Properties.Resources.PrivacyMaskSettings_ConfirmDeleteAll_Title, Properties.Resources.PrivacyMaskSettings_ConfirmDeleteAll_Message, global::Common.Telemetering.TelemetryResources.ConfirmDeleteAll);
        }

        private static bool IsDeviceSupported(ImageSettingsGroupParameters groupParameters)
        {
            // Multiple-port devices, and any hardware ID in the door station list, are excluded
            // from privacy mask support.
            return !groupParameters.DeviceInfo.IsMultiplePortDevice && !IsBlacklistedHardware(groupParameters.DeviceInfo.HardwareId);
        }

        private static bool IsBlacklistedHardware(HardwareId hardwareId)
        {
            return HardwareSupport.HardwareIdsDoorStationA8105E.Any(hardwareId.Equals);
        }
    }
}
