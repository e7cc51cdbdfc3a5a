/*
 * Sets capture frequency on a Device from an integer geo id; cancellable, returns no result.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;

namespace CameraCompanion.SetupWizard.InstallCameras.Private.CaptureFrequency
{
    interface ICaptureFrequencyService
    {
        Task SetCaptureFrequencyAsync(Device device, int geoId, CancellationToken ct);
    }
}
