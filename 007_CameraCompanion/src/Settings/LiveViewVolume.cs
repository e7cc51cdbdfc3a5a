/*
 * Per-user live view volume as an integer, starting at 75.
 */
using CameraCompanion.LiveView.Audio;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class LiveViewVolume : UserSetting<int>, ILiveViewVolumeSetting
    {
        public LiveViewVolume() : base(75)
        {
        }
    }
}
