/*
 * Builds an AcapInstallInfo asynchronously from a device and its product type, taking a
 * cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Applications.Acaps;
using CameraCompanion.Devices.ProductInfo;
namespace CameraCompanion.SetupWizard.Onboarding.DeploymentAcap
{
    internal interface IAgentAcapInfoBuilder
    {
        Task<AcapInstallInfo> BuildAsync(Device device, ProductType productType, CancellationToken ct);
    }
}
