using Common.Settings;

namespace CameraCompanion.LiveView.DoorStation.Private
{
    internal interface IDoorStationVolumeSetting : IReadWriteSetting<int>
    {
    }
}
