/*
 * Notification bar content view model that adds nothing to its base contract.
 */
using CameraCompanion.ApplicationWindow.NotificationBar;

namespace CameraCompanion.OfflineMode.NotifyOnline.Private
{
    internal interface IOnlineNotificationViewModel : INotificationBarContentViewModel
    {
    }
}
