using Common.Settings;

namespace CameraCompanion.Media.Audio.Transmit
{
    internal interface IAudioTransmitTimeoutSetting : IReadWriteSetting<int>
    {
    }
}
