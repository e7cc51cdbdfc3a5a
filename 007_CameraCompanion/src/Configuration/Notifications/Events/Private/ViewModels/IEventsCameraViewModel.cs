using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CameraSnapshot;
using Common;
using Telvonex.UI.Mvvm;
using System.ComponentModel;

namespace CameraCompanion.Configuration.Notifications.Events.Private.ViewModels
{
    /// <summary>
    /// One camera's row for a notification event type, sorted with the other cameras;
    /// implemented by EventsCameraViewModel.
    /// </summary>
    internal interface IEventsCameraViewModel : ISortableCamera, INotifyPropertyChanged
    {
        AsyncCommand ToggleEventsCommand { get; }

        CameraId CameraId { get; }

        SerialNumber SerialNumber { get; }

        ISnapshotViewModel SnapshotViewModel { get; }

        NotificationEventType NotificationEventType { get; }

        string Name { get; }

        bool IsEventsEnabled { get; }

        bool HasError { get; }

        string ErrorText { get; }

        bool IsInitialized { get; }

        bool IsLoading { get; }
    }
}
