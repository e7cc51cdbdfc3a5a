/*
 * View model for an always-pinned notification used by the software update warner; its hide
 * command passes this same instance to the notification bar service's Clear.
 */
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using CameraCompanion.ApplicationWindow.NotificationBar;

namespace CameraCompanion.ApplicationUpdate.Private.ProductUpdating
{
    internal class UpdatingNotificationViewModel : ViewModelBase, IUpdatingNotificationViewModel
    {
        private readonly INotificationBarService notificationBarService;

        public UpdatingNotificationViewModel(INotificationBarService notificationBarService)
        {
            this.notificationBarService = notificationBarService;
            HideNotificationCommand = new RelayCommand(HideNotification);
        }

        public ICommand HideNotificationCommand { get; }

        public bool IsPinned => true;

        private void HideNotification()
        {
            notificationBarService.Clear(this);
        }
    }
}
