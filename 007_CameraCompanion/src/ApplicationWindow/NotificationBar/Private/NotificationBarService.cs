/*
 * Puts one content view model into the shared notification bar view model and removes it on
 * request. Clear empties the bar only when the given view model equals the one currently shown. A
 * caller clearing stale content therefore cannot remove a newer notification.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.ApplicationWindow.NotificationBar.Private
{
    internal class NotificationBarService : INotificationBarService
    {
        private readonly INotificationBarViewModel notificationBarViewModel;

        public NotificationBarService(INotificationBarViewModel notificationBarViewModel)
        {
            this.notificationBarViewModel = notificationBarViewModel;
        }

        public void ShowNotification(INotificationBarContentViewModel viewModel)
        {
            Parameter.RequiresNotNull(viewModel);
            // Replaces whatever was showing; earlier content is not queued.
            notificationBarViewModel.Content = viewModel;
        }

        public void Clear(IViewModelBase viewModel)
        {
            Parameter.RequiresNotNull(viewModel);

            if (viewModel.Equals(notificationBarViewModel.Content))
            {
                notificationBarViewModel.Content = null;
            }
        }
    }
}
