/*
 * Application-wide integer setting for the audio transmit timeout, seeded with 9999 through the
 * ApplicationSetting<int> base.
 */
using CameraCompanion.Media.Audio.Transmit;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class AudioTransmitTimeoutSetting : ApplicationSetting<int>, IAudioTransmitTimeoutSetting
    {
        public AudioTransmitTimeoutSetting() : base(9999)
        {
        }
    }
}
