/*
 * View model for one notification event type. The constructor builds the schedule and events child
 * view models from the supplied factories for that type. It then fixes the title, abbreviation and
 * telemetry name through switch lookups that fall back to the enum name. IsVisible tracks whether
 * the events view model's Cameras collection contains any item and is recomputed on every
 * collection change. Dispose unhooks that change handler and disposes the schedule view model.
 */
namespace CameraCompanion.Configuration.Notifications.Private
{
    using System;
    using System.Collections.Specialized;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Telvonex.UI.Mvvm;
    using CameraCompanion.Configuration.Notifications.Events;
    using CameraCompanion.Configuration.Notifications.Schedules;
    using CameraCompanion.Properties;
    using global::Common.Telemetering;

    internal sealed class NotificationTypeViewModel : ViewModelBase, INotificationTypeViewModel
    {
        [SuppressMessage("Disposable fields", "AV1501:Member or local function contains method with 5 or more statements and nesting level of 3 or more and cyclomatic complexity of 9 or more", Justification = "Just creating view models here, hence many statements.")]
        public NotificationTypeViewModel(
            NotificationEventType notificationEventType,
            Func<NotificationEventType, INotificationsScheduleViewModel> notificationsScheduleViewModelProvider,
            Func<NotificationEventType, INotificationsEventsViewModel> notificationsEventsViewModelProvider)
        {
            NotificationsScheduleViewModel = notificationsScheduleViewModelProvider.Invoke(notificationEventType);
            // The events view model must not be null, because the constructor and Dispose both
            // read its Cameras collection without a null check.
            NotificationsEventsViewModel = notificationsEventsViewModelProvider.Invoke(notificationEventType);

            NotificationEventType = notificationEventType;
            Title = GetTitle(notificationEventType);
            Abbreviation = GetAbbreviation(notificationEventType);
            TelemetryName = GetTelemetryName(notificationEventType);
            // Dispose removes this handler; while it is attached, the Cameras collection holds a
            // reference to this instance.
            NotificationsEventsViewModel.Cameras.CollectionChanged += CamerasOnCollectionChanged;
        }

        public INotificationsScheduleViewModel NotificationsScheduleViewModel { get; }

        public INotificationsEventsViewModel NotificationsEventsViewModel { get; }

        public NotificationEventType NotificationEventType { get; }

        public string Title { get; }

        public string TelemetryName { get; }

        public string Abbreviation { get; }

        public bool IsSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// The setter is private and only CamerasOnCollectionChanged assigns it, so visibility
        /// follows the camera list alone.
        /// </summary>
        public bool IsVisible
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// Unsubscribes from the Cameras collection first, then disposes the schedule view model if
        /// there is one; the events view model is not disposed here.
        /// </summary>
        public void Dispose()
        {
            NotificationsEventsViewModel.Cameras.CollectionChanged -= CamerasOnCollectionChanged;
            NotificationsScheduleViewModel?.Dispose();
        }

        /// <summary>
        /// Runs on every change kind, including Reset; for example, removing the last camera sets
        /// IsVisible to false, and NotificationsConfigurationViewModel reacts to that by moving its
        /// selection.
        /// </summary>
        private void CamerasOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // We set visibility based on event view model to avoid a circular calculation
            IsVisible = NotificationsEventsViewModel.Cameras.Any();
        }

        /// <summary>
        /// Maps six event types to display names from Resources; any other value returns its enum
        /// identifier.
        /// </summary>
        private static string GetTitle(NotificationEventType notificationEventType)
        {
            switch (notificationEventType)
            {
                case NotificationEventType.Vmd:
                    return Resources.VMD_NiceName;
                case NotificationEventType.FenceGuard:
                    return Resources.FenceGuard_NiceName;
                case NotificationEventType.LoiteringGuard:
                    return Resources.LoiteringGuard_NiceName;
                case NotificationEventType.MotionGuard:
                    return Resources.MotionGuard_NiceName;
                case NotificationEventType.ObjectAnalytics:
                    return Resources.ObjectAnalytics_NiceName;
                case NotificationEventType.IOEvent:
                    return Resources.IOEvent_NiceName;
                default:
                    // This fallback means an enum member without a case still shows a non-empty
                    // title.
                    return notificationEventType.ToString();
            }
        }

        /// <summary>
        /// Covers the same six event types as GetTitle and uses the same fallback, so title and
        /// abbreviation stay paired.
        /// </summary>
        private static string GetAbbreviation(NotificationEventType notificationEventType)
        {
            switch (notificationEventType)
            {
                case NotificationEventType.Vmd:
                    return Resources.VMD_Abbreviation;
                case NotificationEventType.FenceGuard:
                    return Resources.FenceGuard_Abbreviation;
                case NotificationEventType.LoiteringGuard:
                    return Resources.LoiteringGuard_Abbreviation;
                case NotificationEventType.MotionGuard:
                    return Resources.MotionGuard_Abbreviation;
                case NotificationEventType.ObjectAnalytics:
                    return Resources.ObjectAnalytics_Abbreviation;
                case NotificationEventType.IOEvent:
                    return Resources.IOEvent_Abbreviation;
                default:
                    return notificationEventType.ToString();
            }
        }

        /// <summary>
        /// Uses TelemetryResources rather than Resources, so telemetry names are separate from the
        /// displayed title.
        /// </summary>
        private static string GetTelemetryName(NotificationEventType notificationEventType)
        {
            switch (notificationEventType)
            {
                case NotificationEventType.Vmd:
                    return TelemetryResources.VideoMotionDetection;
                case NotificationEventType.FenceGuard:
                    return TelemetryResources.FenceGuard;
                case NotificationEventType.LoiteringGuard:
                    return TelemetryResources.LoiteringGuard;
                case NotificationEventType.MotionGuard:
                    return TelemetryResources.MotionGuard;
                case NotificationEventType.ObjectAnalytics:
                    return TelemetryResources.ObjectAnalytics;
                case NotificationEventType.IOEvent:
                    return TelemetryResources.IOEvent;
                default:
                    return notificationEventType.ToString();
            }
        }
    }
}
