/*
 * Cancellable step setting initial web GUI parameters on one Device, with no result.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;

namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    interface IInitialWebGuiParametersInstallation
    {
        Task SetParametersAsync(Device device, CancellationToken ct);
    }
}
