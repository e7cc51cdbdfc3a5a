/*
 * Configuration item for cloud storage. It holds per-camera view models in a concurrent
 * collection, an error count, a title and telemetry name, and sub-items with a settable selection.
 */
using System.Collections.ObjectModel;
using Telvonex.UI.Mvvm.ConcurrentCollection;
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

        /// <summary>
        /// Start and Dispose are declared here rather than through IDisposable, so callers holding
        /// this interface can call both directly.
        /// </summary>
        void Start();

        void Dispose();
    }
}
