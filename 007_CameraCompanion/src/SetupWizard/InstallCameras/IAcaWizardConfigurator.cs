/*
 * Declares one cancellable async step taking a Device and its ProductType and returning no result.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.SetupWizard.InstallCameras
{
    interface IAcaWizardConfigurator
    {
        Task ConfigureWizardToBeSkippedAsync(Device device, ProductType productType, CancellationToken ct);
    }
}
