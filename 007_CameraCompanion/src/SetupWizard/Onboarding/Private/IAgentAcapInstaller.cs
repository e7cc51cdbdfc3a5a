/*
 * Installs an agent Acap on a Device for its ProductType, and uninstalls it with a bool outcome;
 * both cancellable.
 */
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.Onboarding.Private
{
    interface IAgentAcapInstaller
    {
        Task InstallAsync(Device device, ProductType productType, CancellationToken ct);
        Task<bool> UninstallAsync(Device device, CancellationToken ct);
    }
}
