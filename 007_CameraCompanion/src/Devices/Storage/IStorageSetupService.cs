/*
 * Synchronously takes wizard cameras and NVRs and returns an immutable list of wizard cameras
 * after storage setup.
 */
using System.Collections.Immutable;
using CameraCompanion.SetupWizard;

namespace CameraCompanion.Devices.Storage
{
    public interface IStorageSetupService
    {
        IImmutableList<WizardCamera> DetermineAndSetupStorage(IImmutableList<WizardCamera> cameras, IImmutableList<WizardNvr> nvrs);
    }
}
