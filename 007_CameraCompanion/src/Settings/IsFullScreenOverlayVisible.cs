/*
 * Application-wide flag for whether the full-screen overlay is visible, starting as true.
 */
using CameraCompanion.LiveView.FullScreen.Private;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class IsFullScreenOverlayVisible : ApplicationSetting<bool>, IFullScreenOverlaySetting
    {
        public IsFullScreenOverlayVisible() : base(true)
        {
        }
    }
}
