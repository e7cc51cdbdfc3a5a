using System.Threading.Tasks;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Devices.Storage.Private.Configuration
{
    /// <summary>
    /// Each storage option shown in the storage dialog is backed by one of these view models.
    /// </summary>
    internal interface IStorageControlViewModel : IViewModelBase
    {
        /// <summary>
        /// Gets the configuration presented to the user.
        /// </summary>
        string DisplayText { get; }

        /// <summary>
        /// Gets whether the configuration presented to the user. contains errors
        /// </summary>
        bool IsConfigurationOk { get; }

        /// <summary>
        /// Returns false when the chosen configuration could not be applied.
        /// </summary>
        Task<bool> FinishStorageConfigurationAsync();

        bool IsStorageUsed();

        /// <summary>
        /// Asynchronous because finding out whether storage is available needs a call to the
        /// device.
        /// </summary>
        Task<bool> IsStorageAvailableAsync();
    }
}
