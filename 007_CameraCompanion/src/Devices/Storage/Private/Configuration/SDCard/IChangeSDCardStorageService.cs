/*
 * Applies an SD card storage change for one camera. It takes the full map of SD card
 * configurations to cameras, whether encryption is allowed and whether the retention time changed.
 */
using CameraCompanion.Cameras;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    internal interface IChangeSDCardStorageService
    {
        Task ChangeConfigurationAsync(Camera camera,
            bool isSDCardEncryptionAllowed,
            IDictionary<StorageConfiguration, IList<Camera>> sdCardConfigurations,
            bool isRetentionTimeChanged,
            CancellationToken ct);
    }
}
