/*
 * A readable and writable integer setting holding the audio transmit timeout.
 */
using Common.Settings;

namespace CameraCompanion.Media.Audio.Transmit
{
    internal interface IAudioTransmitTimeoutSetting : IReadWriteSetting<int>
    {
    }
}
