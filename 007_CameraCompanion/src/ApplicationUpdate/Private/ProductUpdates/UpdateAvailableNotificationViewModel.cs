/*
 * View model for the notification announcing an available update. It starts pinned and offers a
 * restart command that asks the logout validator first and restarts the application only when
 * validation passes. The restart service is resolved lazily on the first restart.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using CameraCompanion.ApplicationUtilities;
using CameraCompanion.Configuration.Operations;

namespace CameraCompanion.ApplicationUpdate.Private.ProductUpdates
{
    internal class UpdateAvailableNotificationViewModel : ViewModelBase, IUpdateAvailableNotificationViewModel
    {
        private readonly Lazy<IApplicationRestartService> applicationRestartService;
        private readonly ILogoutValidator logoutValidator;

        public UpdateAvailableNotificationViewModel(Lazy<IApplicationRestartService> applicationRestartService, ILogoutValidator logoutValidator)
        {
            IsPinned = true;
            this.applicationRestartService = applicationRestartService;
            this.logoutValidator = logoutValidator;
            RestartApplicationCommand = new RelayCommandAsync(RestartApplicationAsync);
        }

        public ICommand RestartApplicationCommand { get; }

        public bool IsPinned
        {
            get => Get<bool>();
            set => Set(value);
        }

        private async Task RestartApplicationAsync()
        {
            if (!logoutValidator.Validate())
            {
                // A failed validation ends the command without restarting, and the command can be
                // run again later.
                return;
            }

            await applicationRestartService.Value.RestartApplicationAsync();
        }
}
}
