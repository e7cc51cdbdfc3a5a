using Common.Settings;

namespace CameraCompanion.LiveView.DoorStation.Private
{
    internal interface IDoorStationMuteSetting : IReadWriteSetting<bool>
    {
    }
}
