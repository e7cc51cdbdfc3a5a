/*
 * Per-user, per-site flag for starting the application in full screen, starting as false.
 */
using CameraCompanion.ApplicationStartup.AutoStart;
using CameraCompanion.LiveView.FullScreen;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class StartInFullScreenSetting : UserSiteSetting<bool>, IStartInFullScreenSetting
    {
        public StartInFullScreenSetting() : base(false)
        {
        }
    }
}
