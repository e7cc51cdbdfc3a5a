/*
 * Asynchronously looks up a camera's stream storage as an IStorage.
 */
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Devices.Storage.Private.StorageResolver
{
    internal interface IStreamStorageResolver
    {
        Task<IStorage> TryGetAsync(Camera camera);
    }
}
