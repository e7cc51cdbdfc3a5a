/*
 * Cancellable notification setup for a door station Device, returning a bool outcome.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;

namespace CameraCompanion.SetupWizard.InstallCameras.Private.Notifications
{
    interface IDoorStationNotificationInstaller
    {
        Task<bool> SetupAsync(Device device, CancellationToken ct);
    }
}
