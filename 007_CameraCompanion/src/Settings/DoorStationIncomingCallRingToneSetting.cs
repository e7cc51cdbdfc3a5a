/*
 * Application-wide string naming the door station incoming-call ring tone. It starts as an empty
 * string rather than null.
 */
using CameraCompanion.LiveView.DoorStation;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class DoorStationIncomingCallRingToneSetting : ApplicationSetting<string>,
        IDoorStationIncomingCallRingToneSetting
    {
        public DoorStationIncomingCallRingToneSetting() : base(string.Empty)
        {
        }
    }
}
