/*
 * Warn shows the updating notification in the bar, then a warning message box with one OK button
 * built from resource text. It finally records a telemetry event in the application category.
 */
using System.Windows;
using Telvonex.UI.Mvvm;
using CameraCompanion.ApplicationUpdate.Private.ProductUpdating;
using CameraCompanion.ApplicationWindow.NotificationBar;
using CameraCompanion.Properties;
using Common.Telemetry;

namespace CameraCompanion.ApplicationUpdate.Private
{
    internal class SoftwareUpdateWarner : ISoftwareUpdateWarner
    {
        private readonly INotificationBarService notificationBarService;
        private readonly IUpdatingNotificationViewModel updatingNotificationViewModel;
        private readonly IViewService viewService;

        public SoftwareUpdateWarner(INotificationBarService notificationBarService,
                                    IUpdatingNotificationViewModel updatingNotificationViewModel,
                                    IViewService viewService)
        {
            this.notificationBarService = notificationBarService;
            this.updatingNotificationViewModel = updatingNotificationViewModel;
            this.viewService = viewService;
        }

        public void Warn()
        {
            notificationBarService.ShowNotification(updatingNotificationViewModel);
            viewService.ShowMessageBox(Resources.OngoingApplicationUpdateDialogMessage,
                                       Resources.OngoingApplicationUpdateDialogCaption,
                                       MessageBoxButton.OK,
                                       MessageBoxImage.Warning);
            // Tracking comes after ShowMessageBox, so if that call blocks until the user presses
            // OK, the event is recorded only afterwards.
            TrackEvent();
        }

        private static void TrackEvent()
        {
            var data = TrackData.Create();
            Track.Event(TelemetryCategory.Application, TelemetryLabel.ShowOutdatedVersionDialog, data);
        }
    }
}
