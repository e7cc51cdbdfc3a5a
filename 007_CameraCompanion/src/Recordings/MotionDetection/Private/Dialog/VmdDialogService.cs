/*
 * Runs the motion detection configuration dialog for one camera. It first reads the installed VMD
 * and its current configuration behind a progress dialog, then shows the modal dialog, then writes
 * the outcome back to the camera. On accept it writes the edited configuration. On cancel it
 * writes the original configuration back, but only when the control is the VMD4 one and reports it
 * was modified. Each write runs behind its own progress dialog, and a failed write is followed by
 * an error message.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service;
using CameraCompanion.Common.Service.Dialog.ErrorMessage;
using CameraCompanion.Common.UI.Progress;
using CameraCompanion.Properties;
using CameraCompanion.Recordings.MotionDetection.Private.Configuration;
using CameraCompanion.Recordings.MotionDetection.Private.Dialog.Vmd4;
using IVmdConfigurationService = CameraCompanion.Recordings.MotionDetection.Private.Configuration.IVmdConfigurationService;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog
{
    internal class VmdDialogService : IVmdDialogService
    {
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly IErrorMessageService errorMessageService;
        private readonly IVmdService vmdService;
        private readonly IVmdConfigurationService vmdConfigurationService;

        private readonly Func<VmdDialogViewModelParameters, IVmdDialogViewModel> vmdDialogViewModelProvider;

        public VmdDialogService(
            IViewService viewService,
            IProgressService progressService,
            IErrorMessageService errorMessageService,
            IVmdService vmdService,
            IVmdConfigurationService vmdConfigurationService,
            Func<VmdDialogViewModelParameters, IVmdDialogViewModel> vmdDialogViewModelProvider)
        {
            this.viewService = viewService;
            this.progressService = progressService;
            this.vmdDialogViewModelProvider = vmdDialogViewModelProvider;
            this.vmdService = vmdService;
            this.errorMessageService = errorMessageService;
            this.vmdConfigurationService = vmdConfigurationService;
        }

        public async Task DisplayVmdConfigurationDialogAsync(Camera camera, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));

            // Both reads run as one task inside the progress dialog, so the user sees a single
            // retrieval step; a failed lookup of the installed VMD arrives here as a response
            // without a result.
            var vmdConfigurationResponse = await progressService.ShowProgressDialogAsync(GetVmdConfigurationAsync(camera, ct), Resources.VmdDialog_Title, Resources.RetrievingConfiguration);
            // Without a configuration no dialog is shown: the user gets an error message and
            // nothing is written to the camera.
            if (!vmdConfigurationResponse.TryGetResult(out IVmdConfiguration vmdConfiguration))
            {
                errorMessageService.ShowErrorMessage(Resources.DisplayConfiguration_ErrorCaption, Resources.CouldNotGetCameraConfiguration);
                return;
            }

            var vmdDialogViewModel = vmdDialogViewModelProvider(new VmdDialogViewModelParameters(camera, vmdConfiguration));
            // A null dialog result counts as false, so it takes the same path as an explicit
            // cancel.
            bool dialogResult = viewService.ShowDialog<VmdDialog>(vmdDialogViewModel).GetValueOrDefault();

            if (dialogResult)
            {
                // Reading VmdConfiguration asks the configuration control to build a new
                // configuration from its current state.
                await SetVmdConfigurationWithProgressAsync(vmdDialogViewModel.VmdConfiguration, camera, ct);
            }
            else if (vmdDialogViewModel.VmdConfigControlViewModel is IVmd4ConfigControlViewModel vmdVmdConfigControlViewModel && vmdVmdConfigControlViewModel.ConfigurationModified)
            {
                // Only the VMD4 control is checked for modification on cancel, so a VMD Lite
                // control never triggers a revert; passing reverting as true switches the progress
                // texts to the restore wording.
                Log.Debug($"Reverting to previous VMD configuration for {camera}.");
                await SetVmdConfigurationWithProgressAsync(vmdVmdConfigControlViewModel.GetOriginalVmdConfiguration(), camera, ct, true);
            }
        }

        private async Task<ServiceResponse<IVmdConfiguration>> GetVmdConfigurationAsync(Camera camera, CancellationToken ct)
        {
            // The installed VMD found here is passed on to GetAsync together with the camera,
            // which is why the installed-VMD lookup must come first.
            var installedConfigurationResponse = await vmdService.SafeGetInstalledVmdAsync(camera.Device, ct).ConfigureAwait(false);
            if (!installedConfigurationResponse.TryGetResult(out var installedVmd))
            {
                // A failed lookup becomes a failed response rather than an exception, which
                // DisplayVmdConfigurationDialogAsync turns into an error message.
                return ServiceResponse<IVmdConfiguration>.FailedResponse;
            }

            return await vmdConfigurationService.GetAsync(camera, installedVmd, ct);
        }

        private async Task SetVmdConfigurationWithProgressAsync(IVmdConfiguration vmdConfiguration, Camera camera, CancellationToken ct, bool reverting = false)
        {
            // The write task starts here, before the progress dialog appears; the dialog then
            // awaits it.
            var vmdSet = vmdConfigurationService.SetAsync(camera, vmdConfiguration, ct);
            // With reverting set, both the running text and the timeout text use the restore
            // wording; for example, cancelling a modified VMD4 dialog shows
            // RestoringCameraConfiguration.
            string progressActiveStateMessage = reverting ? Resources.RestoringCameraConfiguration : Resources.UpdatingCameraConfiguration;
            string progressTimeoutStateMessage = reverting ? Resources.CouldNotRestoreCameraConfiguration : Resources.CouldNotUpdateCameraConfiguration;

            // A false return from the progress dialog leads to a separate error message after the
            // progress dialog, for both a normal update and a revert.
            if (!await progressService.ShowProgressDialogAsync(
                vmdSet, Resources.MotionProfileDialog_Title, progressActiveStateMessage, progressTimeoutStateMessage))
            {
                errorMessageService.ShowErrorMessage(Resources.VmdDialogService_CouldNotSetConfiguration, Resources.VmdDialogService_CouldNotSetConfigurationMessage);
            }
        }
    }
}
