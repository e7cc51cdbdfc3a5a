/*
 * Selector plugin with a StorageTypePriority that sets storage information on a wizard camera,
 * given an immutable list of wizard NVRs.
 */
using System.Collections.Immutable;
using CameraCompanion.SetupWizard;

namespace CameraCompanion.Devices.Storage
{
    internal interface IStorageSelectorPlugin
    {
        StorageTypePriority Priority { get; }
        
        void SetStorageInformation(WizardCamera wizardCamera, IImmutableList<WizardNvr> nvrs);
    }
}
