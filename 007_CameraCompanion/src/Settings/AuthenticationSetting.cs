/*
 * Holds the user's AuthenticationInfo as a per-user setting. The base receives null, so readers
 * must allow for no stored info.
 */
using CameraCompanion.ConnectSignIn.OpenIdConnect;
using CameraCompanion.ConnectSignIn.OpenIdConnect.Private;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class AuthenticationSetting : UserSetting<AuthenticationInfo>, IAuthenticationSetting
    {
        public AuthenticationSetting() : base(null)
        {
        }
    }
}
