/*
 * Per-user, per-site list of SplitConfiguration entries for full-screen splits, starting as an
 * empty list.
 */
using Common.Settings;
using CameraCompanion.LiveView.FullScreen.Split;

namespace CameraCompanion.Settings
{
    internal class FullScreenSplitSetting : UserSiteSetting<SerializableList<SplitConfiguration>>, IFullScreenSplitSetting
    {
        public FullScreenSplitSetting() : base(new SerializableList<SplitConfiguration>())
        {
        }
    }
}
