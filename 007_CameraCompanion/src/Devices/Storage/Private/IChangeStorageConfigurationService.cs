/*
 * Applies one storage configuration to a list of cameras in a single asynchronous call that takes
 * a cancellation token.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Common;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.Private
{
    interface IChangeStorageConfigurationService
    {
        Task ChangeConfigurationAsync(IList<Camera> cameras, StorageConfiguration storageConfiguration, CancellationToken ct);
    }
}
