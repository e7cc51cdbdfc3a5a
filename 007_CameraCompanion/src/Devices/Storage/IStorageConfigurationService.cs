/*
 * Reads a device's storage configurations as an immutable list and sets one configuration,
 * returning a StorageConfiguration. Both calls are cancellable.
 */
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage
{
    public interface IStorageConfigurationService
    {
        Task<IImmutableList<StorageConfiguration>> RetrieveStorageConfigurationsAsync(Device device, CancellationToken ct);

        Task<StorageConfiguration> SetStorageConfigurationAsync(StorageConfiguration configuration, Device device,
            CancellationToken ct);
    }
}
