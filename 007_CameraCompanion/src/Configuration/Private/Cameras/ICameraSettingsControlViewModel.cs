/*
 * Camera settings configuration item. It holds cameras in a concurrent collection with a sorted
 * view, a notify-sorted command and a settable selected camera, plus child view models for motion
 * and continuous settings, an error count, title, telemetry name and selectable sub-items.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CameraCompanion.ApplicationWindow.Workspace;
using CameraCompanion.Recordings.Continuous.DetailsPane;
using CameraCompanion.Recordings.MotionDetection.DetailsPane;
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

        /// <summary>
        /// DetailsHeight is a WPF GridLength with a setter, so a view can write a resized details
        /// row height back into it.
        /// </summary>
        GridLength DetailsHeight { get; set; }
    }
}
