/*
 * Refreshes the storage configuration for the device with a given serial number, as a cancellable
 * asynchronous call.
 */
using System.Threading;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Devices.Storage.CompanionStorageService
{
    public interface ICompanionStorageConfigurationService
    {
        Task RefreshConfigurationAsync(SerialNumber serialNumber, CancellationToken ct);
    }
}
