/*
 * Builds the bearer authorization header from the access token in the store, in two forms. One is
 * a name/value pair for callers that set raw headers; the other is an AuthenticationHeaderValue.
 * Both read the store on every call, so a refreshed token is used without rebuilding this object.
 */
namespace CameraCompanion.NorraRia.Private
{
    using global::NorraRia.Common.Net;
    using CameraCompanion.ConnectSignIn.OpenIdConnect;
    using System.Collections.Generic;
    using System.Net.Http.Headers;

    internal class AccessTokenHeaderProvider : IAccessTokenHeaderProvider, IHttpAuthorizationHeaderProvider
    {
        private const string AuthorizationIdentifier = "Authorization";
        private const string AccessTokenType = "Bearer";
        private readonly IAccessTokenStore accessTokenStore;
        /// <summary>
        /// This field is never assigned, so it holds the null nullable value that means "no
        /// header".
        /// </summary>
        private static readonly KeyValuePair<string, string>? NoAccessToken;

        public AccessTokenHeaderProvider(IAccessTokenStore accessTokenStore)
        {
            this.accessTokenStore = accessTokenStore;
        }

        public KeyValuePair<string, string>? TryGetHeader()
        {
            if (!this.accessTokenStore.TryGetAccessToken(out var accessToken))
            {
                return NoAccessToken;
            }

            // For a stored token "abc" this returns the pair ("Authorization", "Bearer abc").
            return new KeyValuePair<string, string>(AuthorizationIdentifier, $"{AccessTokenType} {accessToken}");
        }

        public bool TryGetHeader(out AuthenticationHeaderValue authenticationHeaderValue)
        {
            if (!accessTokenStore.TryGetAccessToken(out var accessToken))
            {
                authenticationHeaderValue = null;
                return false;
            }

            authenticationHeaderValue = new AuthenticationHeaderValue(AccessTokenType, accessToken);
            return true;
        }
    }
}
