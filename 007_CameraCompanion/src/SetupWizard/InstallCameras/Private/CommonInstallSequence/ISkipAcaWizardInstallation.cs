/*
 * Cancellable step that sets a skip-wizard parameter on a Device for its ProductType and returns a
 * bool outcome.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.SetupWizard.InstallCameras.Private.CommonInstallSequence
{
    interface ISkipAcaWizardInstallation
    {
        Task<bool> SetSkipWizardParameterAsync(Device device, ProductType productType, CancellationToken ct);
    }
}
