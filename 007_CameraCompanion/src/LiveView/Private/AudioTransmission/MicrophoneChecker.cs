/*
 * Reports whether NAudio sees at least one wave input device.
 */
using NAudio.Wave;

namespace CameraCompanion.LiveView.Private.AudioTransmission
{
    internal class MicrophoneChecker : IMicrophoneChecker
    {
        public bool IsAnyMicrophoneAvailable => WaveIn.DeviceCount > 0;
    }
}
