/*
 * Provides an audio transmission for a camera, chosen either by camera id or by device serial
 * number.
 */
using CameraCompanion.Cameras;
using Common;

namespace CameraCompanion.LiveView.Private.AudioTransmission
{
    /// <summary>
    /// Implemented by AudioTransmissionProvider.
    /// </summary>
    internal interface IAudioTransmissionProvider
    {
        IAudioTransmission Provide(CameraId cameraId);

        IAudioTransmission Provide(SerialNumber serialNumber);
    }
}
