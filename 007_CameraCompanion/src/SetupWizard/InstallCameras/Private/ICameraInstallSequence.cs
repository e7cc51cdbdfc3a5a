/*
 * Two cancellable setup sequences for a WizardCamera in a Site; only the critical one reports its
 * outcome, as a bool.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Sites;
using CameraCompanion.Devices;

namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    interface ICameraInstallSequence
    {
        Task SetupSequenceAsync(Site site, WizardCamera camera, CancellationToken ct);
        Task<bool> TryCriticalSetupSequenceAsync(Site site, WizardCamera camera, CancellationToken ct);
    }
}
