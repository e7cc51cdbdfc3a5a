/*
 * Prepares NVR storage in one asynchronous step that takes the wizard's immutable camera list and
 * yields an updated immutable camera list.
 */
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Installation.Private;
using CameraCompanion.SetupWizard;
using Common.Logging;
using Common.ReactiveExtensions;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Installation
{
    public interface INvrStorageInstallationService
    {
        Task<IImmutableList<WizardCamera>> PrepareNvrStorageAndGetUpdatedCamerasAsync(IImmutableList<WizardCamera> cameras, CancellationToken ct);
    }
}
