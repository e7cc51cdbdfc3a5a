/*
 * Per-user door station volume as an integer, starting at 75.
 */
using CameraCompanion.LiveView.DoorStation.Private;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class DoorStationVolume : UserSetting<int>, IDoorStationVolumeSetting
    {
        public DoorStationVolume() : base(75)
        {
        }
    }
}
