/*
 * Decides whether logout may go ahead by checking that no device is listed as being configured.
 * Validate also shows the busy-device dialog for those devices and returns false. Check only
 * answers the question and shows no dialog.
 */
namespace CameraCompanion.Configuration.Operations.Private
{
    using System.Linq;

    internal class LogoutValidator : ILogoutValidator
    {
        private readonly IDevicesInConfigurationService devicesInConfigurationService;
        private readonly IBusyDeviceDialogService busyDeviceDialogService;

        public LogoutValidator(
            IDevicesInConfigurationService devicesInConfigurationService,
            IBusyDeviceDialogService busyDeviceDialogService)
        {
            this.devicesInConfigurationService = devicesInConfigurationService;
            this.busyDeviceDialogService = busyDeviceDialogService;
        }

        public bool Validate()
        {
            var devices = devicesInConfigurationService.Get().ToList();
            if (devices.Any())
            {
                // The dialog's return value is ignored, so logout is refused even when no dialog
                // appears, for example when an error overlay is pending.
                busyDeviceDialogService.ShowDeviceIsBusyDialog(devices);
                return false;
            }

            return true;
        }

        public bool Check()
        {
            var devices = devicesInConfigurationService.Get();
            return !devices.Any();
        }
    }
}
