using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Input;
using System;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.ApplicationWindow.Workspace;
using CameraCompanion.Configuration.NonCameraDevice.Private.Commands;
using CameraCompanion.Configuration.NonCameraDevice.Private.ViewModels.Item;
using CameraCompanion.Devices.Cache.RefreshCommand;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using Common;
using Common.Extensions;
using Common.Help;
using Common.KeyboardManagement;
using Common.Telemetering;
using Telvonex.Core.Logging;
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

        System.Collections.ObjectModel.ObservableCollection<IConfigurationSubItem> ConfigurationSubItems { get; }

        IConfigurationSubItem SelectedConfigurationSubItem { get; set; }

        IDeviceItemViewModel SelectedDevice { get; set; }

        int ErrorCount { get; }
    }
}
