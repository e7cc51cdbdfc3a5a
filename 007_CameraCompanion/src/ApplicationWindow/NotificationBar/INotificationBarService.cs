using Telvonex.UI.Mvvm;

namespace CameraCompanion.ApplicationWindow.NotificationBar
{
    /// <summary>
    /// Shows one notification at a time in the main window's notification bar.
    /// </summary>
    public interface INotificationBarService
    {
        void ShowNotification(INotificationBarContentViewModel viewModel);

        void Clear(IViewModelBase viewModel);
    }
}
