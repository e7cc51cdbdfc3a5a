/*
 * Looks up storage configurations starting from one camera, each mapped to an immutable list of
 * cameras.
 */
using CameraCompanion.Cameras;
using System.Collections.Immutable;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.Private.Configuration
{
    internal interface IStorageConfigurationRetriever
    {
        Task<IImmutableDictionary<StorageConfiguration, IImmutableList<Camera>>> GetStorageConfigurationsAsync(Camera camera);
    }
}
