/*
 * Drives the time settings flow. It reads the current NTP state of the devices behind a progress
 * dialog, seeds a new dialog view model from it and shows the modal dialog. On confirmation it
 * pushes the chosen server to the devices, lists any failures in an error dialog, then
 * reconfigures every camera. The view model field is assigned in ExecuteAsync and read later by
 * UpdateViewModel and SetNtpServerAsync, so those methods work only after ExecuteAsync has set it.
 * The command can execute only while at least one camera exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Common.UI.Progress;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices.TimeSettings.Private.Ntp;
using CameraCompanion.Recordings.ActionRules;
using Common.Commands;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CameraCompanion.Properties;
using Common.NetUtilities;
using CameraCompanion.Settings;

namespace CameraCompanion.Devices.TimeSettings.Private.TimeDialog
{
    internal class TimeSettingsCommand : AsyncCommandBase, ITimeSettingsCommand
    {
        private readonly ICameraService cameraService;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly IConfigurationService configurationService;
        private readonly IRestartRecordingsOperation restartRecordingsOperation;
        private readonly INtpServerSetting ntpServerSetting;
        private readonly ITimeSettingsDialogService ntpConfigurationService;
        private readonly Func<ITimeSettingsDialogViewModel> timeSettingsViewModelProvider;
        private readonly Func<IEnumerable<Device>, IErrorDialogExtendedViewModel> errorDialogProvider;
        /// <summary>
        /// Replaced on every execution before the dialog opens, and shared by ExecuteAsync,
        /// UpdateViewModel and SetNtpServerAsync.
        /// </summary>
        private ITimeSettingsDialogViewModel timeSettingsViewModel;

        public TimeSettingsCommand(
            ICameraService cameraService,
            IViewService viewService,
            IProgressService progressService,
            IConfigurationService configurationService,
            IRestartRecordingsOperation restartRecordingsOperation,
            INtpServerSetting ntpServerSetting,
            ITimeSettingsDialogService ntpConfigurationService,
            Func<ITimeSettingsDialogViewModel> timeSettingsViewModelProvider,
            Func<IEnumerable<Device>, IErrorDialogExtendedViewModel> errorDialogProvider)
        {
            this.cameraService = cameraService;
            this.viewService = viewService;
            this.progressService = progressService;
            this.configurationService = configurationService;
            this.restartRecordingsOperation = restartRecordingsOperation;
            this.ntpServerSetting = ntpServerSetting;
            this.ntpConfigurationService = ntpConfigurationService;
            this.timeSettingsViewModelProvider = timeSettingsViewModelProvider;
            this.errorDialogProvider = errorDialogProvider;
        }

        public override string TrackName { get; } = "Time setting command";

        public override async Task ExecuteAsync(object parameter = null)
        {
            Log.Info("ControlEvent - Show time settings");

            NtpSettings ntpSettings = await progressService.ShowProgressDialogAsync(
                ntpConfigurationService.GetNtpSettingsAsync(CancellationToken.None),
                Resources.TimeSettings_Title,
                Resources.TimeSettings_GetMessage);

            // UpdateViewModel and SetNtpServerAsync both read this field, so it must be assigned
            // before either runs.
            timeSettingsViewModel = timeSettingsViewModelProvider();
            UpdateViewModel(ntpSettings);

            bool? dialogResult = viewService.ShowDialog<TimeSettingsDialog>(timeSettingsViewModel);

            // dialogResult is nullable, and both null and false skip every device change.
            if (dialogResult == true)
            {
                NtpOperationResult result = await progressService.ShowProgressDialogAsync(
                    SetNtpServerAsync(),
                    Resources.TimeSettings_Title,
                    Resources.TimeSettings_SetMessage);

                if (!result.Successful)
                {
                    Log.Warn("Failed to update NTP settings on some cameras.");
                    ShowErrorDialog(result.DevicesWithError);
                }

                // Runs even when some devices failed. ToList starts all camera configuration tasks
                // at once before WhenAll awaits them, and ConfigureAwait(false) lets the final log
                // run off the calling context.
                await Task.WhenAll(cameraService.Cameras
                        .Select(camera => configurationService.ConfigureCameraAsync(camera, Actions.DoNothing, restartRecordingsOperation)).ToList())
                        .ConfigureAwait(false);

                Log.Info($"TimeSettingsCommand finished.");
            }
        }

        public override bool CanExecute(object parameter = null)
        {
            return cameraService.Cameras.Any();
        }

        private Task<NtpOperationResult> SetNtpServerAsync()
        {
            // Default mode sends the server from the application setting, and otherwise the
            // address typed into the dialog is sent.
            string selectedServerAddress = timeSettingsViewModel.IsDefaultNtp ? ntpServerSetting.Value : timeSettingsViewModel.CustomNtpAddress;
            return ntpConfigurationService.SetNtpServerAsync(selectedServerAddress, CancellationToken.None);
        }

        private void UpdateViewModel(NtpSettings ntpSettings)
        {
            // The mode flags are preset only when all configured devices agree on one mode. In
            // mixed states ToNtpSettings returns both flags false, so the view model keeps its own
            // defaults.
            if (ntpSettings.IsAllCamerasUsingCustomNtp || ntpSettings.IsAllCamerasUsingDefaultNtp)
            {
                timeSettingsViewModel.IsDefaultNtp = ntpSettings.IsAllCamerasUsingDefaultNtp;
                timeSettingsViewModel.IsCustomNtp = ntpSettings.IsAllCamerasUsingCustomNtp;
                timeSettingsViewModel.IsAllSameCustomNtp = ntpSettings.IsAllCamerasUsingSameCustomNtp;
            }

            // Example: a stored value " host1 extra" is trimmed to "host1 extra", split at spaces
            // to "host1", and copied into the dialog only if NetworkAddressValidator accepts it.
            if (!ntpSettings.IsAllCamerasUsingDefaultNtp &&
                 ntpSettings.CustomNtpAddress != null)
            {
                var validator = new NetworkAddressValidator();
                var ntpServer = ntpSettings.CustomNtpAddress.Trim();

                ntpServer = ntpServer.Split(new char[] {' '}).First();
       
                    if (validator.Validate(ntpServer))
                    {
                        timeSettingsViewModel.CustomNtpAddress = ntpServer;
                    }
                
            }
        }

        /// <summary>
        /// Shows the devices whose NTP update failed in a modal extended error dialog.
        /// </summary>
        private void ShowErrorDialog(IEnumerable<Device> devicesWithError)
        {
            viewService.ShowDialog<ErrorDialogExtended>(errorDialogProvider(devicesWithError));
        }
    }
}
