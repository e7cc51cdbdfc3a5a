/*
 * Per-user, per-site integer for the duration of each full-screen sequence item, starting at 5.
 */
using Common.Settings;
using CameraCompanion.LiveView.FullScreen;

namespace CameraCompanion.Settings
{
    internal class SequenceItemDurationSetting : UserSiteSetting<int>, ISequenceItemDurationSetting
    {
        public SequenceItemDurationSetting() : base(5)
        {
        }
    }
}
