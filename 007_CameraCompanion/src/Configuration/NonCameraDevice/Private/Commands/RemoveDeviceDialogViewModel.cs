/*
 * View model for the dialog that confirms and performs removal of one companion device. Its text
 * shows the device name, or the serial number when there is no name. On OK it runs the removal
 * under a progress dialog. The offline record is removed first, then the device and its agent. The
 * site session entry is dropped only after that second step reports success.
 */
namespace CameraCompanion.Configuration.NonCameraDevice.Private.Commands
{
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using CameraCompanion.NorraRia.Devices;
    using CameraCompanion.Common.UI.Progress;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.Name;
    using CameraCompanion.OfflineMode;
    using CameraCompanion.Properties;
    using CameraCompanion.Session;
    using global::Common;
    using global::Common.Help;

    internal class RemoveDeviceDialogViewModel : HelpEnabledDialogViewModelBase, IRemoveDeviceDialogViewModel
    {
        private readonly IProgressService progressService;

        private readonly INorraRiaDeviceRemover norraRiaDeviceRemover;

        private readonly CompanionDevice companionDevice;

        private readonly ISiteSessionService siteSessionService;

        private readonly INameService nameService;

        private readonly IOfflineDeviceService offlineDeviceService;

        public RemoveDeviceDialogViewModel(
            CompanionDevice companionDevice,
            IHelpService helpService,
            IProgressService progressService,
            INorraRiaDeviceRemover norraRiaDeviceRemover,
            ISiteSessionService siteSessionService,
            INameService nameService,
            IOfflineDeviceService offlineDeviceService)
            : base(HelpId.DeviceNotAvailable, helpService)
        {
            // The device is required because the message text and every removal step read it.
            Parameter.RequiresNotNull(companionDevice);
            this.progressService = progressService;
            this.norraRiaDeviceRemover = norraRiaDeviceRemover;
            this.companionDevice = companionDevice;
            this.siteSessionService = siteSessionService;
            this.nameService = nameService;
            this.offlineDeviceService = offlineDeviceService;
        }

        public string RemoveMessage =>
            Resources.RemoveDevice_MessageBoxText.FormatUI(this.GetName());

        public string Title =>
            Resources.RemoveDevice_MessageBoxTitleBarCaption;

        /// <summary>
        /// Always returns true, whatever the removal outcome. The result is handled by the progress
        /// service, which gets the failure text with the serial number filled in and a predicate
        /// that passes the removal result through unchanged.
        /// </summary>
        protected override async Task<bool> OnOkAsync()
        {
            var failText = string.Format(CultureInfo.CurrentCulture, Resources.RemoveDevice_FailedToRemoveNorraRiaResources, this.companionDevice.SerialNumber);
            await this.progressService.ShowProgressDialogAsync(this, this.RemoveDeviceAsync(CancellationToken.None), Resources.RemoveDevice_RemovingDeviceTitle, Resources.RemoveDevice_RemovingDevice, failText, success => success);
            return true;
        }

        private Task<bool> RemoveDeviceAsync(CancellationToken ct)
        {
            async Task<bool> Inner()
            {
                // This runs before the remover and is not undone, so a failed removal below still
                // leaves the offline entry gone.
                await this.offlineDeviceService.RemoveAsync(this.companionDevice.SerialNumber, ct);
                var succeded = await this.norraRiaDeviceRemover.RemoveDeviceAndAgentAsync(this.companionDevice.SerialNumber, this.companionDevice.AgentId, ct);
                if (!succeded)
                {
                    Log.Warn($"Failed to remove device {this.companionDevice.Id}.");
                    return false;
                }

                // Reached only on success, so a failed removal keeps the device in the site
                // session.
                this.siteSessionService.Remove(this.companionDevice.SerialNumber);
                return true;
            }

            return Log.Context(Inner);
        }

        private string GetName()
        {
            return this.nameService.GetNameOrSerialNumber(this.companionDevice.SerialNumber);
        }
    }
}
