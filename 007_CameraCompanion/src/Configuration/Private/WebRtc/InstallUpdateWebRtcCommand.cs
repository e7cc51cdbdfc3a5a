/*
 * Command that installs or updates WebRTC on the selected camera of the current site. It is
 * enabled only while the WebRTC setting is on. It reads the selected serial number and the current
 * site, runs the onboarding under a progress dialog, and logs the completion status. A success
 * message is shown only when the job completed.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CameraCompanion.Common.UI.Progress;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Configuration.WebRtc;
using CameraCompanion.Properties;
using CameraCompanion.Sites;
using Common.Commands;
using System;
using System.Threading.Tasks;

namespace CameraCompanion.Configuration.Private.WebRtc
{
    [SingleInstance]
    internal class InstallUpdateWebRtcCommand : AsyncCommandBase, IInstallUpdateWebRtcCommand
    {
        private readonly ISiteService _siteService;
        private readonly IWebRtcEnabledSetting _webRtcEnabledSetting;
        private readonly IDeviceSelectionService _deviceSelectionService;
        private readonly IProgressService _progressService;
        private readonly IViewService _viewService;
        private readonly IWebRtcService _webRtcService;

        public override string TrackName => "Install or update WebRTC ACAP command";

        public InstallUpdateWebRtcCommand(
            ISiteService siteService,
            IWebRtcEnabledSetting webRtcEnabledSetting,
            IDeviceSelectionService deviceSelectionService,
            IProgressService progressService,
            IViewService viewService,
            IWebRtcService webRtcService)
        {
            _siteService = siteService;
            _webRtcEnabledSetting = webRtcEnabledSetting;
            _deviceSelectionService = deviceSelectionService;
            _progressService = progressService;
            _viewService = viewService;
            _webRtcService = webRtcService;
        }

        /// <summary>
        /// Enablement tracks the setting's current value, so turning the setting off disables the
        /// command.
        /// </summary>
        public override bool CanExecute(object parameter = null) => _webRtcEnabledSetting.Value;

        public override async Task ExecuteAsync(object parameter = null)
        {
            // Disposing the context at the end of the block closes the log context around all
            // entries below.
            using (Log.CreateDisposableContext())
            {
                Log.Info("ControlEvent - Confirm install WebRTC");

                // With no selection or no current site, the command only logs and returns; no
                // dialog appears.
                if (!_deviceSelectionService.TryGet(out var serialNumber))
                {
                    Log.Info("No camera selected.");
                    return;
                }

                if (!_siteService.TryGetCurrentSite(out var site))
                {
                    Log.Error($"Current site could not be found, unable to onboard {serialNumber}.");
                    return;
                }

                // OnboardAsync is called while the arguments are evaluated, so onboarding starts
                // before the progress dialog appears. The last argument treats only Completed as
                // success.
                var result = await _progressService.ShowProgressDialogAsync(
                    _webRtcService.OnboardAsync(site, serialNumber),
                    Resources.CameraSettingsControl_InstallWebRtc_Title,
                    Resources.CameraSettingsControl_InstallWebRtc_Description,
                    Resources.CameraSettingsControl_InstallWebRtc_ErrorMessage,
                    status => status == NorraRia.Events.JobCompletionStatus.Completed
                );

                Log.Info($"Onboarding finished for {serialNumber} with completion status: {result}");

                // Any status other than Completed ends silently here; the error text passed above
                // goes to the progress dialog.
                if (result == NorraRia.Events.JobCompletionStatus.Completed)
                {
                    _viewService.ShowMessageBox(Resources.CameraSettingsControl_InstallWebRtc_Success, Resources.CameraSettingsControl_InstallWebRtc_Title);
                }
            }
        }
    }
}
