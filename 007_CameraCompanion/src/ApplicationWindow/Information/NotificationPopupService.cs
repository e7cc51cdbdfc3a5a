/*
 * Shows one popup at a time by filling in the shared popup view model, setting it active, and
 * starting an eight-second timer whose elapse clears it again. Each new popup first detaches and
 * closes the previous timer, so an older timer cannot hide a newer popup. Dispose does the same
 * cleanup.
 */
using System.Timers;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.ApplicationWindow.Information
{
    [SingleInstance]
    internal class NotificationPopupService : INotificationPopupService
    {
        /// <summary>
        /// Eight seconds, used directly as the timer interval in milliseconds.
        /// </summary>
        private const double DefaultShowPopupMilliseconds = 8000;
        private readonly Private.INotificationPopupViewModel notificationPopupViewModel;
        private Timer timer;

        public NotificationPopupService(Private.INotificationPopupViewModel notificationPopupViewModel)
        {
            this.notificationPopupViewModel = notificationPopupViewModel;
        }

        public void CreateNotificationPopup(string title, string content)
        {
            // The old timer is unsubscribed before closing, so its pending elapse can no longer
            // clear the popup being shown now.
            DisposeTimer();
            timer = new Timer(DefaultShowPopupMilliseconds);
            timer.Elapsed += OnTimedEvent;
            notificationPopupViewModel.Title = title;
            notificationPopupViewModel.Content = content;
            ShowNotification();
        }

        public void Dispose()
        {
            DisposeTimer();
        }

        private void DisposeTimer()
        {
            if (timer != null)
            {
                timer.Elapsed -= OnTimedEvent;
            }
            timer?.Close();
        }

        private void ShowNotification()
        {
            notificationPopupViewModel.IsActive = true;
            timer?.Start();
        }

        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            notificationPopupViewModel.IsActive = false;
            // Closing stops the auto-resetting timer, so IsActive is cleared once rather than
            // every eight seconds.
            timer?.Close();
        }
    }
}
