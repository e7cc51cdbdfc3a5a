/*
 * Drives the remove-camera dialog. It builds the confirmation text, holds the remove-recordings
 * checkbox state, and on OK asks a second question when recordings would be deleted. It then runs
 * the removal through IRemoveCameraService inside a progress dialog. Failures are reported to the
 * user rather than thrown: a false result, a DeviceDiskException and a VapixException each show an
 * error message and give false. OnOkAsync returns true once the progress dialog finishes, whatever
 * the removal result was.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Telemetry;
using Telvonex.Vapix;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service.Dialog.ErrorMessage;
using CameraCompanion.Common.UI.Progress;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.Storage.Disks;
using Common.Help;
using Telvonex.UI.Mvvm;
using CameraCompanion.Properties;

namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
    internal class RemoveCameraDialogViewModel : HelpEnabledDialogViewModelBase, IRemoveCameraDialogViewModel
    {
        private readonly IProgressService progressService;
        private readonly IRemoveCameraService removeCameraService;
        private readonly IViewService viewService;
        private readonly IErrorMessageService errorMessageService;
        private readonly ICameraService cameraService;
        private readonly INameService nameService;
        /// <summary>
        /// Supplied by the caller and checked for null in the constructor; it fixes which camera is
        /// removed and whether the recordings option is offered.
        /// </summary>
        private readonly RemovableCamera cameraToRemove;

        public RemoveCameraDialogViewModel(
            IHelpService helpService,
            IProgressService progressService,
            IRemoveCameraService removeCameraService,
            IViewService viewService,
            IErrorMessageService errorMessageService,
            RemovableCamera cameraToRemove,
            ICameraService cameraService,
            INameService nameService) : base(HelpId.Configuration_Cameras_RemoveCameras, helpService)
        {
            Parameter.RequiresNotNull(cameraToRemove, nameof(cameraToRemove));

            this.progressService = progressService;
            this.removeCameraService = removeCameraService;
            this.viewService = viewService;
            this.errorMessageService = errorMessageService;
            this.cameraToRemove = cameraToRemove;
            this.cameraService = cameraService;
            this.nameService = nameService;
        }

        /// <summary>
        /// Rebuilt on every read. It starts with the removed camera's name. When the device's
        /// serial number maps to more than one camera, it adds a blank line, a warning, and one
        /// line per other camera. Example: removing A from a device with cameras A, B and C gives
        /// the sentence for A, a blank line, the warning, then lines for B and C.
        /// </summary>
        public string RemoveMessage
        {
            get
            {
                var removeMessageBuilder = new StringBuilder();
                var cameraName = GetNameOfCamera(cameraToRemove.Camera.Id);
                removeMessageBuilder.Append(Resources.CameraSettings_RemoveCamera.FormatUI(cameraName));

                var camerasForDevice = cameraService.GetCamerasForDevice(cameraToRemove.Camera.SerialNumber);
                // A count of one, or zero, means no other camera is affected, so only the first
                // sentence is returned.
                if (camerasForDevice.Count <= 1)
                    return removeMessageBuilder.ToString();

                removeMessageBuilder.Append("\r\n\r\n");
                removeMessageBuilder.Append(Resources.CameraSettings_RemoveWillRemoveOtherCameras);
                // Compares by Id so the camera being removed is not listed as a related camera.
                foreach (var relatedCamera in camerasForDevice.Where(c => !c.Id.Equals(cameraToRemove.Camera.Id)))
                {
                    cameraName = GetNameOfCamera(relatedCamera.Id);
                    removeMessageBuilder.Append("\r\n");
                    removeMessageBuilder.Append(Resources.CameraSettings_RemoveListRelatedCamera.FormatUI(cameraName));
                }

                return removeMessageBuilder.ToString();
            }
        }

        public bool IsRemoveRecordingsChecked
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // Raises change notification for every property, so bindings that depend on the
                // checkbox refresh together.
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsRemoveRecordingsOptionAvailable => cameraToRemove.CanRemoveRecordings;

        /// <summary>
        /// Returns false when the user declines the recordings warning; otherwise it returns true
        /// after the progress dialog finishes.
        /// </summary>
        protected override async Task<bool> OnOkAsync()
        {
            if (IsRemoveRecordingsChecked)
            {
                if (!ConfirmsRemoveRecordings()) // The user chose to abort the remove which also causes the remove dialog to open again to enable the camera to be removed without recordings.
                    return false;
            }

            // The options capture the checkbox state at this moment, after any confirmation.
            var options = new RemoveCameraOptions(IsRemoveRecordingsChecked);

            // The removal runs with CancellationToken.None, so it cannot be cancelled from the
            // dialog. Its boolean result is not inspected here, because failures are already shown
            // inside RemoveCameraAsync.
            await progressService.ShowProgressDialogAsync(
                RemoveCameraAsync(options, CancellationToken.None),
                Resources.RemoveCamera_RemovingCameraTitle,
                Resources.RemoveCamera_RemovingCamera);
            return true;
        }

        private string GetNameOfCamera(CameraId cameraId)
        {
            return nameService.GetNameOrEmpty(cameraId);
        }

        private Task<bool> RemoveCameraAsync(RemoveCameraOptions options, CancellationToken ct)
        {
            return Log.Context(async () =>
            {
                try
                {
                    var camera = cameraToRemove.Camera;
                    // The service returns false when an operation asked the pipeline to abort.
                    var removeWasSuccessful = await removeCameraService.RemoveCameraAsync(camera, options, ct);

                    if (!removeWasSuccessful)
                    {
                        Log.Warn($"Failed to remove the camera {camera} with the options {options}.");

                        ShowRemoveErrorMessageDialog(camera);
                    }

                    return removeWasSuccessful;
                }
                catch (DeviceDiskException ex)
                {
                    Log.Warn("Failed to remove recordings because NVR could not be contacted. {0}", ex);
                    errorMessageService.ShowErrorMessage(Resources.RemoveCamera_RemovingCameraTitle, Resources.RemoveCamera_RemoveCameraFailedToRemoveRecordings);

                    return false;
                }
                catch (VapixException ex)
                {
                    Log.Warn("Failed to remove recordings because device could not be contacted. {0}", ex);
                    errorMessageService.ShowErrorMessage(Resources.RemoveCamera_RemovingCameraTitle, Resources.RemoveCamera_RemoveCameraFailed);

                    return false;
                }
            });
        }

        private void ShowRemoveErrorMessageDialog(Camera camera)
        {
            var description = Resources.RemoveCameraError_Internet_connection_problem;
            // The error text embeds the camera's serial number, formatted with the current
            // culture.
            var content = string.Format(CultureInfo.CurrentCulture, Resources.RemoveDevice_FailedToRemoveNorraRiaResources, camera.SerialNumber);

            errorMessageService.ShowErrorMessage(description, content);
        }

        private bool ConfirmsRemoveRecordings()
        {
            // No is the default button, so pressing Enter declines. Only an explicit Yes lets
            // recordings be removed.
            var result = viewService.ShowMessageBoxWithTelemetry(
                this,
                Resources.RemoveCamera_OtherCamerasWhenRemovingWarning.FormatUI(),
                Resources.RemoveCamera_RemoveRecordings,
                MessageBoxButton.YesNo,
                MessageBoxImage.Information,
                MessageBoxResult.No, global::Common.Telemetering.TelemetryResources.RemoveCamera);

            return result == MessageBoxResult.Yes;
        }
    }
}
