/*
 * Finds the live camera view model whose serial number and video source index both match and makes
 * it the selected camera, or logs a warning and does nothing when none matches.
 */
namespace CameraCompanion.LiveView.Private;

using System.Linq;
using Telvonex.Core.Logging;
using global::Common;

class SelectLiveViewDeviceService(ILiveCamerasService liveCamerasService) : ISelectLiveViewDeviceService
{
    private readonly ILiveCamerasService liveCamerasService = liveCamerasService;

    public void SelectCamera(SerialNumber serialNumber, uint videoSourceIndex)
    {
        // The video source index tells apart cameras that share a serial number.
        var liveCameraViewModel = liveCamerasService
            .Cameras
            .Where(c => c.Camera.SerialNumber == serialNumber)
            .FirstOrDefault(i => i.Camera.VideoSourceIndex == videoSourceIndex);

        if (liveCameraViewModel is null)
        {
            Log.Warn($"Unable to find the camera to show in live view. Serial number: {serialNumber}.");
            return;
        }
        liveCamerasService.SetSelectedCameraViewModel(liveCameraViewModel, true);
    }
}
