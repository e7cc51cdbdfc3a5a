/*
 * Asynchronously looks up a camera's network storage as an IStorage.
 */
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Devices.Storage.Private.StorageResolver
{
    internal interface INetworkStorageResolver
    {
        Task<IStorage> TryGetAsync(Camera camera);
    }
}
