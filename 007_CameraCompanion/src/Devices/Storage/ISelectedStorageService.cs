using System.Collections.Generic;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using Common;

namespace CameraCompanion.Devices.Storage
{
    /// <summary>
    /// Represents a service that keeps track of which storage that is selected for storing recording for each camera. 
    /// </summary>
    internal interface ISelectedStorageService
    {
        /// <summary>
        /// Retrieves a mapping of selected storage disk and cameras. 
        /// </summary>
        /// <returns>Key is the storage disk selected for the value cameras, i.e. that camera will be storing its recording on that disk. </returns>
        Task<Dictionary<IStorage, IEnumerable<Camera>>> GetSelectedStoragesAsync(SerialNumber serialNumber);

        /// <summary>
        /// Retrieves the selected storage for the passed camera
        /// </summary>
        /// <returns>The selected storage. Null if the selected storage could not be determined.</returns>
        Task<IStorage> GetSelectedStorageAsync(CameraId cameraId);
    }
}
