/*
 * A read-write setting that stores the authentication information as an AuthenticationInfo value.
 */
using CameraCompanion.ConnectSignIn.OpenIdConnect;
using CameraCompanion.Credentials.Private;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal interface IAuthenticationSetting : IReadWriteSetting<AuthenticationInfo>
    {
    }
}
