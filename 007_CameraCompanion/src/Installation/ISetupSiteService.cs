/*
 * Starts a site setup synchronously and returns InstallationInformation. It takes the wizard
 * devices, the site, a device password, disk encryption info keyed by serial number and an offline
 * mode flag.
 */
using System.Collections.Generic;
using System.Threading;
using CameraCompanion.Sites;
using Common;
using CameraCompanion.SetupWizard;
using System.Collections.Immutable;
using CameraCompanion.SetupWizard.Passphrase;

namespace CameraCompanion.Installation
{
    interface ISetupSiteService
    {
        InstallationInformation Start(IImmutableList<WizardDevice> devices,
            Site site,
            DevicePassword password,
            IDictionary<SerialNumber, DiskEncryptionInformation> diskEncryptionInformation,
            bool shouldEnableOfflineMode,
            CancellationToken ct);
    }
}
