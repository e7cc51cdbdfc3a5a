/*
 * Notification events view for a single NotificationEventType. It holds cameras in a concurrent
 * collection with a sorted collection view, an all-cameras toggle with its async command, an error
 * flag with its message, and a site schedule flag.
 */
using System.ComponentModel;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CameraCompanion.Configuration.Notifications.Events.Private.ViewModels;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Configuration.Notifications.Events
{
    /// <summary>
    /// Implemented by NotificationsEventsViewModel.
    /// </summary>
    internal interface INotificationsEventsViewModel
    {
        ICollectionView SortedCameraCollectionView { get; }

        bool HasError { get; }

        string ErrorMessage { get; }

        IConcurrentObservableCollection<IEventsCameraViewModel> Cameras { get; }

        /// <summary>
        /// IsEventsEnabledOnAll has a setter alongside ToggleEventsOnAllCommand, so the all-cameras
        /// state can be changed in two ways.
        /// </summary>
        bool IsEventsEnabledOnAll { get; set; }

        bool HasSiteSchedule { get; }

        AsyncCommand ToggleEventsOnAllCommand { get; }

        NotificationEventType NotificationEventType { get; }
    }
}
