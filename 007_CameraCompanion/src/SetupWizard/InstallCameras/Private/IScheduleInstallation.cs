/*
 * Cancellable schedule setup for one video source of a Device, returning no result.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;

namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    interface IScheduleInstallation
    {
        Task SetupSchedulesAsync(Device device, uint videoSourceIndex, CancellationToken ct);
    }
}
