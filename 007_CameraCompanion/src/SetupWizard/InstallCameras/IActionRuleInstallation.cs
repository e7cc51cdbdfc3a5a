/*
 * Two cancellable overloads install onto a Camera: one from an IStorageInformation, the other from
 * just a disk id string.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Storage;

namespace CameraCompanion.SetupWizard.InstallCameras
{
    public interface IActionRuleInstallation
    {
        Task InstallAsync(Camera camera, IStorageInformation storageInformation, CancellationToken ct);
        Task InstallAsync(Camera camera, string diskId, CancellationToken ct);
    }
}
