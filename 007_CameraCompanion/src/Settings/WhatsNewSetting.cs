/*
 * Per-user record of shown feature GUIDs for the what's new view. It is seeded with null, so
 * readers must allow for none.
 */
using CameraCompanion.ApplicationWindow.WhatsNew;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class WhatsNewSetting : UserSetting<ShownFeatureGuidsSerializable>, IWhatsNewSetting
    {
        public WhatsNewSetting() : base(null)
        {
        }
    }
}
