/*
 * Configuration item for devices that are not cameras. It holds item view models in a concurrent
 * collection with a settable selected device, plus an icon template name, title, telemetry name,
 * error count and selectable sub-items.
 */
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CameraCompanion.ApplicationWindow.Workspace;
using CameraCompanion.Configuration.NonCameraDevice.Private.ViewModels.Item;
using CameraCompanion.Configuration.NonCameraDevice.Private.ViewModels;

namespace CameraCompanion.Configuration.NonCameraDevice
{
    /// <summary>
    /// Implemented by DevicesConfigurationViewModel.
    /// </summary>
    internal interface IDevicesConfigurationViewModel : IConfigurationItem
    {
        string IconTemplateName { get; }

        string Title { get; }

        string TelemetryName { get; }


        ConcurrentObservableCollection<IDeviceItemViewModel> Devices { get; }

        /// <summary>
        /// ObservableCollection is written fully qualified because System.Collections.ObjectModel
        /// is not imported in this file.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<IConfigurationSubItem> ConfigurationSubItems { get; }

        IConfigurationSubItem SelectedConfigurationSubItem { get; set; }

        IDeviceItemViewModel SelectedDevice { get; set; }

        int ErrorCount { get; }
    }
}
