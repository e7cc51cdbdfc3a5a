/*
 * Per-user, per-site default full-screen split size, held as a two-element uint array that starts
 * as zero and zero.
 */
using Common.Settings;
using CameraCompanion.LiveView.FullScreen.Split;

namespace CameraCompanion.Settings
{
    internal class DefaultFullScreenSplitSizeSetting : UserSiteSetting<uint[]>, IDefaultFullScreenSplitSizeSetting
    {
        public DefaultFullScreenSplitSizeSetting() : base(new uint[] { 0, 0 })
        {
        }
    }
}
