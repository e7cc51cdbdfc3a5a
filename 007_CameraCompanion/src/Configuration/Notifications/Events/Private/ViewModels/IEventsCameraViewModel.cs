using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Threading;
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Contracts.Private;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using CameraCompanion.NorraRia.Devices.Events;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CameraSnapshot;
using CameraCompanion.Common.UI.ViewModels;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.Schedules;
using Common;
using Common.Telemetry;
using CameraCompanion.Properties;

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
