using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Threading;
using System;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CameraSortOrder;
using CameraCompanion.Devices.Schedules;
using CameraCompanion.Metadata.ApplicationEvent;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Properties;
using CameraCompanion.Configuration.Notifications.Events.Private.ViewModels;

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

        bool IsEventsEnabledOnAll { get; set; }

        bool HasSiteSchedule { get; }

        AsyncCommand ToggleEventsOnAllCommand { get; }

        NotificationEventType NotificationEventType { get; }
    }
}
