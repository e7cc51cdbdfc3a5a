/*
 * Builds IStorageSelectionViewModel instances, either fresh from cameras and NVRs or rebuilt from
 * the current view model state.
 */
using CameraCompanion.SetupWizard.Storage.Private.StorageSelection;
using CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace CameraCompanion.SetupWizard.Storage.Private
{
    interface IStorageSelectionViewModelBuilder
    {
        IStorageSelectionViewModel Create(IEnumerable<WizardCamera> wizardCameras, IEnumerable<WizardNvr> nvrs);
        /// <summary>
        /// Rebuild path: takes the current NVR storage spaces, the initial storage setup result,
        /// the selected cameras and the available NVRs.
        /// </summary>
        IStorageSelectionViewModel CreateUpdatedViewModel(IImmutableList<NvrStorageSpaceViewModel> currentStorageSpaces,
            IImmutableList<WizardCamera> initialStorageSetupResult,
            IImmutableList<WizardCamera> selectedCameras, IImmutableList<WizardNvr> availableNvrs);
    }
}
