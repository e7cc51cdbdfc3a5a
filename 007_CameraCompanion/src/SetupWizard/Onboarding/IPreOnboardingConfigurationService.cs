/*
 * Configures a batch of WizardDevice items before onboarding, given a site id, a single
 * DevicePassword shared by the batch, and disk encryption information keyed by SerialNumber; the
 * cancellable call returns an immutable WizardDevice list.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Common;
using CameraCompanion.SetupWizard.Passphrase;

namespace CameraCompanion.SetupWizard.Onboarding
{
    interface IPreOnboardingConfigurationService
    {
        Task<IImmutableList<WizardDevice>> ConfigureDevicesAsync(IImmutableList<WizardDevice> devices,
            string siteId, DevicePassword password,
            IDictionary<SerialNumber, DiskEncryptionInformation> encryptionInformation,
            CancellationToken ct);
    }
}
