/*
 * Declares a cancellable stream profile install for a Camera that depends on its ProductType.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Devices.ProductInfo;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.InstallCameras
{
    public interface IStreamProfileInstallation
    {
        Task InstallAsync(Camera camera, ProductType productType, CancellationToken ct);
    }
}
