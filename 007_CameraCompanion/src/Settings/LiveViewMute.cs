/*
 * Per-user mute flag for live view audio, starting unmuted (false).
 */
using CameraCompanion.LiveView.Audio.Private;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class LiveViewMute : UserSetting<bool>, ILiveViewMuteSetting
    {
        public LiveViewMute() : base(false)
        {
        }
    }
}
