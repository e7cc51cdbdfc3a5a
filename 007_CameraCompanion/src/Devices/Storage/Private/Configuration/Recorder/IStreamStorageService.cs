/*
 * Stream storage for a device against an NVR serial: install, retention-time update and uninstall.
 * Retention days are nullable, and updates address an existing storage by its id.
 */
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using Common;
using Common.Logging;
using System.Threading;

namespace CameraCompanion.Devices.Storage.Private.Configuration.Recorder
{
    internal interface IStreamStorageService
    {
        Task InstallStorageAsync(Device device, SerialNumber nvrSerialNumber, int? retentionTimeInDays, CancellationToken ct);
        Task UpdateRetentionTimeAsync(Device device, SerialNumber nvrSerial, string storageId, int? retentionTimeInDays, CancellationToken ct);
        Task UninstallAsync(Camera camera, StreamStorage streamStorage, CancellationToken ct);
    }
}
