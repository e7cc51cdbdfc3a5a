/*
 * Per-user string for the previously used site ID. It is seeded with null, so readers must allow
 * for no site yet.
 */
using CameraCompanion.Sites.LogIn.Private;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class PreviouslyUsedSiteIdSetting : UserSetting<string>, IPreviouslyUsedSiteIdSetting
    {
        public PreviouslyUsedSiteIdSetting() : base(null)
        {
        }
    }
}
