using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.Private.Configuration
{
    /// <summary>
    /// Builds the control for one storage option, but only when the camera supports that option.
    /// </summary>
    internal interface IStorageControlFactory
    {
        /// <summary>
        /// If the camera can install the storage returns true and the corresponding view model.
        /// </summary>
        Task<IStorageControlViewModel> TryCreateAsync(StorageControlParameters parameters);
    }
}
