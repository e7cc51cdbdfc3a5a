/*
 * Per-user mute flag for door station audio, starting unmuted (false).
 */
using CameraCompanion.LiveView.DoorStation.Private;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class DoorStationMute : UserSetting<bool>, IDoorStationMuteSetting
    {
        public DoorStationMute() : base(false)
        {
        }
    }
}
