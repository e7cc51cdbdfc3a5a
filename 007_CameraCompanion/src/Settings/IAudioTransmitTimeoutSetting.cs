using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Application setting for the audio transmit timeout.
    /// </summary>
    internal interface IAudioTransmitTimeoutSetting : IReadWriteSetting<int>
    {
    }
}
