/*
 * Asks, asynchronously and cancellably, whether a device with the given hardware id needs a
 * restore, answering true or false.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;
using Telvonex.Core.Contracts;
using Telvonex.Firmware.FirmwareInfo;
using Telvonex.Vapix.Users;

namespace CameraCompanion.Cameras.AddCameras.Private
{
    /// <summary>
    /// Implemented by RestoreDeviceInfoService.
    /// </summary>
    internal interface IRestoreDeviceInfoService
    {
        Task<bool> IsRestoreNeededAsync(Device device, HardwareId hardwareId, CancellationToken ct);
    }
}
