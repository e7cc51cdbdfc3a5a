/*
 * Runs the cancellable setup sequence for one WizardOtherDevice speaker.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    interface ISpeakerInstallSequence
    {
        Task SetupSequenceAsync(WizardOtherDevice speaker, CancellationToken ct);
    }
}
