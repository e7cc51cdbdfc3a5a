/*
 * Opens the general-settings dialog for the selected device and applies a rename when the user
 * confirms. Execute starts ExecuteAsync without awaiting it. ExecuteAsync builds a dialog view
 * model through the injected factory, shows it modally and, on a true result, passes the edited
 * name to the rename service. The video port is included only when the currently selected camera
 * belongs to that same device. CanExecute depends only on a device being selected.
 */
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.GeneralSettings.Private;
using CameraCompanion.Devices.Name;
using Common;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace CameraCompanion.Configuration.GeneralSettings.Private
{
    internal class OpenGeneralSettingsDialogCommand : IOpenGeneralSettingsDialogCommand
    {
        private readonly IViewService viewService;
        private readonly Func<GeneralSettingsDialogParameters, IGeneralSettingsDialogViewModel> generalSettingsDialogViewModelProvider;
        private readonly IDeviceSelectionService deviceSelectionService;
        private readonly IRenameDeviceService renameDeviceService;
        private readonly ICameraSelectionService cameraSelectionService;
        private readonly ICameraService cameraService;

        public OpenGeneralSettingsDialogCommand(
            IViewService viewService,
            Func<GeneralSettingsDialogParameters, IGeneralSettingsDialogViewModel> generalSettingsDialogProvider,
            IDeviceSelectionService deviceSelectionService,
            IRenameDeviceService renameDeviceService,
            ICameraSelectionService cameraSelectionService,
            ICameraService cameraService)
        {
            this.viewService = viewService;
            this.generalSettingsDialogViewModelProvider = generalSettingsDialogProvider;
            this.deviceSelectionService = deviceSelectionService;
            this.renameDeviceService = renameDeviceService;
            this.cameraSelectionService = cameraSelectionService;
            this.cameraService = cameraService;
        }

        public event EventHandler CanExecuteChanged
        {
            // Forwards to CommandManager.RequerySuggested, so WPF re-checks CanExecute on its own
            // requery events and this class never raises the event itself.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => deviceSelectionService.TryGet(out _);

        public void Execute(object parameter) => ExecuteAsync(parameter).FailOnFaulted();

        public async Task ExecuteAsync(object parameter)
        {
            // Checked again because the selection can change after CanExecute; with no selection
            // the command does nothing.
            if (deviceSelectionService.TryGet(out var serialNumber))
            {
                var generalSettingsViewModel = generalSettingsDialogViewModelProvider(GetDialogParameters(serialNumber));

                Log.Info("ControlEvent - Edit general information");
                if (viewService.ShowDialog<GeneralSettingsDialog>(generalSettingsViewModel) is true)
                {
                    // The dialog's current name is passed even if unchanged; the last argument is
                    // passed as its default value.
                    await renameDeviceService.RenameAsync(serialNumber, generalSettingsViewModel.Name, default);
                }
            }
        }

        private GeneralSettingsDialogParameters GetDialogParameters(SerialNumber serialNumber)
        {
            // Example: if the selected camera sits on video source 1 of this device, the
            // parameters carry index 1 and the dialog shows port 2; if it belongs to another
            // device, no index is passed and no port is shown.
            if (cameraService.TryGetCamera(cameraSelectionService.SelectedCameraId, out Camera camera))
            {
                if (camera.SerialNumber.Equals(serialNumber))
                {
                    return new GeneralSettingsDialogParameters(serialNumber, camera.VideoSourceIndex);
                }
            }

            return new GeneralSettingsDialogParameters(serialNumber);
        }
    }
}
