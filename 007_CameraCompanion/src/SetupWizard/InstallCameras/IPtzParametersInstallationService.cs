/*
 * Two cancellable PTZ steps: parameters for a WizardCamera, and a response-encoding update for a
 * Device given its current value.
 */
using CameraCompanion.Devices;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.InstallCameras
{
    interface IPtzParametersInstallationService
    {
        Task SetParametersAsync(WizardCamera camera, CancellationToken ct);
        Task TryUpdateResponseEncodingAsync(Device camera, string currentValue, CancellationToken ct);
    }
}
