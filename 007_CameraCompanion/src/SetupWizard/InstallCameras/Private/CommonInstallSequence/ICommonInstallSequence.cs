/*
 * Declares one cancellable configuration pass over a whole immutable list of WizardDevice items at
 * once.
 */
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.InstallCameras.Private.CommonInstallSequence
{
    interface ICommonInstallSequence
    {
        Task ConfigureDevicesAsync(IImmutableList<WizardDevice> devices, CancellationToken ct);
    }
}
