/*
 * Internal NVR storage plugin contract. One method picks the NVR devices that a set of wizard
 * cameras affect, and the other installs storage for those cameras and returns camera install
 * results.
 */
using System.Collections.Generic;
using CameraCompanion.Cameras;
using CameraCompanion.SetupWizard;
using System.Threading.Tasks;
using System.Threading;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Installation.Private
{
    interface INvrStorageInstallerPlugin
    {
        IEnumerable<Device> GetAffectedNvrDevices(IEnumerable<WizardCamera> cameras);

        Task<IEnumerable<CameraInstallResult>> InstallAsync(IEnumerable<WizardCamera> cameras, CancellationToken ct);
    }
}
