/*
 * Holds the single content view model shown in the notification bar. The bar service sets it to
 * null to show nothing.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.ApplicationWindow.NotificationBar.Private
{
    [SingleInstance]
    internal class NotificationBarViewModel : ViewModelBase, INotificationBarViewModel
    {
        public INotificationBarContentViewModel Content
        {
            get { return Get<INotificationBarContentViewModel>(); }
            set { Set(value); }
        }
    }
}
