using CameraCompanion.ApplicationWindow.NotificationBar;

namespace CameraCompanion.ApplicationUpdate.Private.ProductUpdating
{
    /// <summary>
    /// Implemented by UpdatingNotificationViewModel.
    /// </summary>
    internal interface IUpdatingNotificationViewModel : INotificationBarContentViewModel
    {
    }
}
