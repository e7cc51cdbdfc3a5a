using CameraCompanion.ApplicationWindow.NotificationBar;

namespace CameraCompanion.ApplicationUpdate.Private.ProductUpdates
{
    /// <summary>
    /// Implemented by UpdateAvailableNotificationViewModel.
    /// </summary>
    internal interface IUpdateAvailableNotificationViewModel : INotificationBarContentViewModel
    {
    }
}
