/*
 * Asks the device to skip the ACA wizard for its product type and turns the outcome into a success
 * flag.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.SetupWizard.InstallCameras.Private.CommonInstallSequence
{
    internal class SkipAcaWizardInstallation : ISkipAcaWizardInstallation
    {
        private readonly IAcaWizardConfigurator acaWizardConfigurator;

        public SkipAcaWizardInstallation(IAcaWizardConfigurator acaWizardConfigurator)
        {
            this.acaWizardConfigurator = acaWizardConfigurator;
        }

        public async Task<bool> SetSkipWizardParameterAsync(Device device, ProductType productType, CancellationToken ct)
        {
            // The device must not be null; productType is passed on unchecked.
            Parameter.RequiresNotNull(device);

            try
            {
                // Returns true only when the configurator finishes without throwing; a
                // VapixException is logged and gives false, while other exceptions reach the
                // caller.
                await acaWizardConfigurator.ConfigureWizardToBeSkippedAsync(device, productType, ct);
                return true;
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to set skip wizard parameter, {e}");
            }

            return false;
        }
    }
}
