using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Application setting for the door station ring tone.
    /// </summary>
    internal interface IDoorStationIncomingCallRingToneSetting : IReadWriteSetting<string>
    {
    }
}
