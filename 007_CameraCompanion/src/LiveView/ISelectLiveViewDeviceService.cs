/*
 * Selects the live view camera from a device serial and a video source index.
 */
using CameraCompanion.Cameras;
using Common;

namespace CameraCompanion.LiveView
{
    interface ISelectLiveViewDeviceService
    {
        void SelectCamera(SerialNumber serialNumber, uint videoSourceIndex);
    }
}
