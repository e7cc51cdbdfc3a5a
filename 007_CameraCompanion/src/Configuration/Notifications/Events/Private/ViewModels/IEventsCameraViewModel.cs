using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CameraSnapshot;
using CameraCompanion.Common.UI.ViewModels;
using Common;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Configuration.Notifications.Events.Private.ViewModels
{
    /// <summary>
    /// Implemented by EventsCameraViewModel.
    /// </summary>
    internal interface IEventsCameraViewModel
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
