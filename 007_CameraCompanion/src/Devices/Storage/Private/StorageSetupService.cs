/*
 * Gives each wizard camera its storage setup by running the registered storage selector plugins in
 * priority order. For each camera, the plugins set storage information on the camera one at a time
 * until one of them leaves it in a state other than unconfigured. Cameras are changed in place and
 * returned in their original order.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.SetupWizard;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;


namespace CameraCompanion.Devices.Storage.Private
{
    internal class StorageSetupService : IStorageSetupService
    {
        private readonly IEnumerable<IStorageSelectorPlugin> storageSelectors;

        public StorageSetupService(IEnumerable<IStorageSelectorPlugin> storageSelectors)
        {
            // OrderBy sorts ascending, so lower Priority values run first, and ties keep their
            // registration order. The sequence is deferred and gets sorted again on each
            // enumeration.
            this.storageSelectors = storageSelectors.OrderBy(s => s.Priority);
        }

        /// <summary>
        /// The list of NVRs is not checked for null here and is passed unchanged to every plugin.
        /// </summary>
        public IImmutableList<WizardCamera> DetermineAndSetupStorage(IImmutableList<WizardCamera> cameras, IImmutableList<WizardNvr> nvrs)
        {
            Parameter.RequiresNotNull(cameras);

            Log.Info(@"Start retrieving storage information from the devices.");

            var result =
                cameras
                    .Select(wizardCamera => SetCameraStorageSetup(wizardCamera, nvrs))
                    .ToImmutableArray();

            Log.Info(@"Finished retrieving storage information from the devices.");
            
            return result;
        }

        private WizardCamera SetCameraStorageSetup(WizardCamera wizardCamera, IImmutableList<WizardNvr> nvrs)
        {
            // If every plugin leaves the camera unconfigured, the loop ends and the camera is
            // returned unconfigured.
            foreach (IStorageSelectorPlugin storageSelector in storageSelectors)
            {
                storageSelector.SetStorageInformation(wizardCamera, nvrs);

                // Stops at the first plugin that sets configured storage information, so
                // lower-priority plugins cannot overwrite it.
                if (!IsUnconfiguredStorageInformation(wizardCamera))
                {
                    break;
                }
            }

            return wizardCamera;
        }

        private static bool IsUnconfiguredStorageInformation(WizardCamera camera) => camera.StorageInformationProvider.Is<UnconfiguredStorageInformation>();
    }
}
