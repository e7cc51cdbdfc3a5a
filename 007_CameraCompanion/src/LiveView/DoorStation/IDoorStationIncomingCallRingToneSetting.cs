using Common.Settings;

namespace CameraCompanion.LiveView.DoorStation
{
    internal interface IDoorStationIncomingCallRingToneSetting : IReadWriteSetting<string>
    {
    }
}
