using Telvonex.UI.Mvvm;

namespace CameraCompanion.ApplicationWindow.NotificationBar
{
    /// <summary>
    /// A view model shown as the notification bar's content.
    /// </summary>
    public interface INotificationBarContentViewModel : IViewModelBase
    {
    }
}
