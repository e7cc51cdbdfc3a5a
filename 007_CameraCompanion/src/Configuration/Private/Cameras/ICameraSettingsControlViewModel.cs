using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Input;
using System.Windows;
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.ApplicationWindow.Workspace;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CameraSortOrder;
using CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras;
using CameraCompanion.Media.StreamProfiles.Resolutions;
using CameraCompanion.Recordings.Continuous.DetailsPane;
using CameraCompanion.Recordings.MotionDetection.DetailsPane;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using Common.Extensions;
using Common.Help;
using Common.KeyboardManagement;
using Common.Telemetering;
using Common.Telemetry;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Configuration.Private.Cameras.Private;

namespace CameraCompanion.Configuration.Private.Cameras
{
    /// <summary>
    /// Implemented by CameraSettingsControlViewModel.
    /// </summary>
    internal interface ICameraSettingsControlViewModel : IConfigurationItem
    {
        System.ComponentModel.ICollectionView SortedCameraCollectionView { get; }

        ICommand NotifySortedCommand { get; }

        IMotionSettingsControlViewModel MotionSettingsControlViewModel { get; }

        IContinuousSettingsControlViewModel ContinuousSettingsControlViewModel { get; }

        ICameraConfigurationViewModel SelectedCamera { get; set; }

        int ErrorCount { get; }

        ConcurrentObservableCollection<ICameraConfigurationViewModel> Cameras { get; }

        string Title { get; }

        string TelemetryName { get; }

        ObservableCollection<IConfigurationSubItem> ConfigurationSubItems { get; }

        IConfigurationSubItem SelectedConfigurationSubItem { get; set; }

        GridLength DetailsHeight { get; set; }
    }
}
