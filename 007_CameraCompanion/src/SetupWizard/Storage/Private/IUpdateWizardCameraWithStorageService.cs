/*
 * Updates WizardCamera items from the choices in an IStorageSelectionViewModel, with the WizardNvr
 * items also supplied.
 */
using System.Collections.Generic;
using CameraCompanion.SetupWizard.Storage.Private.StorageSelection;

namespace CameraCompanion.SetupWizard.Storage.Private
{
    interface IUpdateWizardCameraWithStorageService
    {
        void Update(IStorageSelectionViewModel storageSelectionViewModel, IEnumerable<WizardCamera> wizardCameras,
            IEnumerable<WizardNvr> wizardNvrs);
    }
}
