/*
 * Agent Acap file handling: a cancellable batch download reports a per-WizardDevice succeeded
 * flag, and downloaded paths are looked up by SerialNumber.
 */
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.SetupWizard.Onboarding.Private
{
    interface IAgentAcapFileService
    {
        Task<IImmutableList<(WizardDevice device, bool succeeded)>> DownloadRequiredAgentAcapsAsync(
            IImmutableList<WizardDevice> devices, CancellationToken ct);


        void CleanAgentFiles();
        bool TryGetAgentFilePath(SerialNumber serialNumber, out string path);
    }
}
