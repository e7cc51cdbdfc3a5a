/*
 * Entry point for installing devices: one cancellable call taking an InstallDevicesParameters
 * object.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.InstallCameras
{
    interface IInstallService
    {
        Task InstallDevicesAsync(InstallDevicesParameters installationParameters, CancellationToken ct);
    }
}
