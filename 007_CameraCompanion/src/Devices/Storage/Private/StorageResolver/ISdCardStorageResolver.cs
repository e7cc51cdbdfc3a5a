/*
 * Asynchronously looks up a camera's SD card storage as an IStorage.
 */
using CameraCompanion.Cameras;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.Private.StorageResolver
{
    internal interface ISdCardStorageResolver
    {
        Task<IStorage> TryGetAsync(Camera camera);
    }
}
