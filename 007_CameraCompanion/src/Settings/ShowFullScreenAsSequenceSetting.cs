/*
 * Per-user, per-site flag for showing full screen as a sequence, starting as false.
 */
using CameraCompanion.LiveView.FullScreen.Sequence;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class ShowFullScreenAsSequenceSetting : UserSiteSetting<bool>, IShowFullScreenAsSequenceSetting
    {
        public ShowFullScreenAsSequenceSetting() : base(false)
        {
        }
    }
}
