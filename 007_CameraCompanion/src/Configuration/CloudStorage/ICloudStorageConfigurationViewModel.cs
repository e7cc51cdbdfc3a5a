using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Extensions;
using CameraCompanion.Common.FeatureSettings;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using Common.Extensions;
using static System.ObservableExtensions;
using Common.Help;
using Common;
using Common.KeyboardManagement;
using Common.Telemetering;
using CameraCompanion.Configuration.CloudStorage.Private;

namespace CameraCompanion.Configuration.CloudStorage
{
    /// <summary>
    /// Implemented by CloudStorageConfigurationViewModel.
    /// </summary>
    internal interface ICloudStorageConfigurationViewModel : IConfigurationItem
    {
        ConcurrentObservableCollection<ICloudStorageCameraViewModel> Cameras { get; }

        string Title { get; }

        int ErrorCount { get; }

        string TelemetryName { get; }

        ObservableCollection<IConfigurationSubItem> ConfigurationSubItems { get; }

        IConfigurationSubItem SelectedConfigurationSubItem { get; set; }

        void Start();

        void Dispose();
    }
}
