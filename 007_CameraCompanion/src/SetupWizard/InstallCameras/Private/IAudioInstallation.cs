/*
 * Cancellable audio install for one numbered source of a Device, which also depends on its
 * ProductType.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    interface IAudioInstallation
    {
        Task InstallAudioAsync(Device device, uint source, ProductType productType, CancellationToken ct);
    }
}
