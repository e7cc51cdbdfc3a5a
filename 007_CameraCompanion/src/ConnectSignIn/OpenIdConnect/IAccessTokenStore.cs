/*
 * Stores access and refresh tokens with a lifetime; the Try getters report through their bool
 * whether a token came back, and ClearAuthentication discards them.
 */
using System;

namespace CameraCompanion.ConnectSignIn.OpenIdConnect
{
    internal interface IAccessTokenStore
    {
        void Store(string accessToken, string refreshToken, TimeSpan expiresIn);

        bool TryGetRefreshToken(out string refreshToken);

        bool TryGetAccessToken(out string accessToken);

        void ClearAuthentication();
    }
}
