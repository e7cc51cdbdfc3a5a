/*
 * OpenID Connect client: build the authentication request, trade the returned code for tokens,
 * refresh an access token, and revoke a refresh token.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Common.Service;
using CameraCompanion.ConnectSignIn.Private;

namespace CameraCompanion.ConnectSignIn.OpenIdConnect
{
    internal interface IOpenIdConnectService
    {
        AuthenticationRequest CreateAuthenticationRequest();

        /// <summary>
        /// Per PKCE, codeVerifier must match the challenge of the request that produced code.
        /// </summary>
        Task<ServiceResponse<TokenResponse>> GetAccessTokenAsync(string code, string codeVerifier, CancellationToken ct);

        Task<RefreshResponse> RefreshAccessTokenAsync(string refreshToken, CancellationToken ct);

        Task<bool> RevokeRefreshTokenAsync(string refreshToken, CancellationToken ct);
    }
}
