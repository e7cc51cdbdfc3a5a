/*
 * Synchronous yes/no check over the proposed configuration-to-camera map, the SD card count and
 * the per-card control view models.
 */
using System.Collections.Generic;
using CameraCompanion.Cameras;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    interface ISDCardConfirmService
    {
        bool ConfirmConfiguration(IDictionary<StorageConfiguration, IList<Camera>> storageConfigurations, int numberOfSdCards, IReadOnlyList<ISDCardControlViewModel> sdCardControlViewModels);
    }
}
