using CameraCompanion.Cameras;
using Common;

namespace CameraCompanion.LiveView
{
    internal interface IAudioTransmissionProvider
    {
        IAudioTransmission Provide(CameraId cameraId);

        IAudioTransmission Provide(SerialNumber serialNumber);
    }
}
