/*
 * Backs the pinned online notification with a restart command. When the command runs, it reports
 * telemetry and restarts the application, passing an argument that asks to re-enter the site when
 * a site session is active. The restart service is lazy, so it is resolved only on the first
 * restart.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using CameraCompanion.ApplicationUtilities;
using CameraCompanion.ApplicationWindow.NotificationBar;
using CameraCompanion.Session;
using Common.DependencyInjection;
using Common.Telemetry;

namespace CameraCompanion.OfflineMode.NotifyOnline.Private
{
    internal class OnlineNotificationViewModel : ViewModelBase, IOnlineNotificationViewModel
    {
        private readonly Lazy<IApplicationRestartService> applicationRestartService;
        private readonly ISiteSessionService siteSessionService;

        public OnlineNotificationViewModel(Lazy<IApplicationRestartService> applicationRestartService, ISiteSessionService siteSessionService)
        {
            this.applicationRestartService = applicationRestartService;
            this.siteSessionService = siteSessionService;
            RestartApplicationCommand = new RelayCommandAsync(RestartApplicationAsync);
        }

        public ICommand RestartApplicationCommand { get; }

        public bool IsPinned => true;

        private async Task RestartApplicationAsync()
        {
            OnlineNotificationTelemetry.SendTrackData(siteSessionService.InSession);
            // When not in a session, the argument array still holds one empty string rather than
            // zero elements.
            string arg = siteSessionService.InSession ? "--autoEnterSite" : string.Empty;

            await applicationRestartService.Value.RestartApplicationAsync(new[] { arg });
        }
    }
}
