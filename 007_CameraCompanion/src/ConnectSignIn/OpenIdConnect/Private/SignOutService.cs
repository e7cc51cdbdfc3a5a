/*
 * Signs the user out: reads the stored tokens, announces SigningOut, clears local authentication
 * and the saved site, revokes the refresh token and the tokenizer access token, clears the current
 * user and browser cookies, and announces SignedOut. Revocation failures are only logged and never
 * stop the sign-out. The tokens must be read before the store is cleared, or nothing would be left
 * to revoke.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Tokenizer;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Users;
using CameraCompanion.Sites;
using CameraCompanion.Sites.LogIn;
using CameraCompanion.Wrappers.CefSharp;
using Common.Mediating;

namespace CameraCompanion.ConnectSignIn.OpenIdConnect.Private
{
    [SingleInstance]
    internal class SignOutService : ISignOutService
    {
        private readonly IAccessTokenStore accessTokenStore;
        private readonly ICurrentUserService currentUserService;
        private readonly ICefSharpWrapper cefSharpWrapper;
        private readonly ILogInService loginService;
        private readonly IPreviouslyUsedSiteService previouslyUsedSiteService;
        private readonly IOpenIdConnectService openIdConnectService;
        private readonly ITokenizerClient tokenizerClient;
        private readonly IMediator mediator;

        public SignOutService(
            IAccessTokenStore accessTokenStore,
            ICurrentUserService currentUserService,
            ICefSharpWrapper cefSharpWrapper,
            ILogInService loginService,
            IPreviouslyUsedSiteService previouslyUsedSiteService,
            IOpenIdConnectService openIdConnectService,
            ITokenizerClient tokenizerClient,
            IMediator mediator)
        {
            this.accessTokenStore = accessTokenStore;
            this.currentUserService = currentUserService;
            this.cefSharpWrapper = cefSharpWrapper;
            this.loginService = loginService;
            this.previouslyUsedSiteService = previouslyUsedSiteService;
            this.openIdConnectService = openIdConnectService;
            this.tokenizerClient = tokenizerClient;
            this.mediator = mediator;
        }

        /// <summary>
        /// Sign-out is refused while a login is running, so the two flows never touch the token
        /// store at once.
        /// </summary>
        public bool CanSignOut => !loginService.IsLoginInProgress;

        public async Task TrySignOutAsync()
        {
            if (!CanSignOut)
            {
                Log.Warn("Attempted sign out when not allowed.");
                return;
            }

            Log.Debug("Clearing session data due to user signing out.");

            // Both tokens are read here, before ClearAuthentication runs below.
            bool hasAccessToken = accessTokenStore.TryGetAccessToken(out string accessToken);
            if (!hasAccessToken)
            {
                Log.Debug("No access token found, cannot revoke access token in tokenizer.");
                // The out value is reset to null so the blank checks below skip revocation when no
                // token was found.
                accessToken = null;
            }

            bool hasRefreshToken = accessTokenStore.TryGetRefreshToken(out string refreshToken);
            if (!hasRefreshToken)
            {
                Log.Debug("No refresh token found, cannot revoke refresh token.");
                refreshToken = null;
            }

            // The user is captured before ClearUserAsync, so both notifications carry the same
            // user.
            NorraRiaUser currentUser = currentUserService.CurrentUser;
            mediator.NotifyNewData(new AccountChangedNotification(currentUser,
                AccountChangedAction.SigningOut));

            // Local credentials are cleared before any network call, so they are gone even when a
            // revocation later fails or throws.
            accessTokenStore.ClearAuthentication();
            previouslyUsedSiteService.ClearSiteId();

            if (!string.IsNullOrWhiteSpace(refreshToken))
            {
                // No cancellation token is used; the refresh revocation is limited only by its
                // retry and timeout policy.
                await TryRevokeRefreshTokenAsync(refreshToken, CancellationToken.None);
            }

            if (!string.IsNullOrWhiteSpace(accessToken))
            {
                await RevokeTokenizerAsync(accessToken, CancellationToken.None);
            }

            // Cookies are cleared after the user, and the SignedOut notification is sent only
            // after every earlier step has finished.
            await currentUserService.ClearUserAsync();
            await cefSharpWrapper.ClearAllCookiesAsync();

            mediator.NotifyNewData(new AccountChangedNotification(currentUser, AccountChangedAction.SignedOut));
        }

        /// <summary>
        /// A tokenizer error is logged at Info and not retried.
        /// </summary>
        private async Task RevokeTokenizerAsync(string accessToken, CancellationToken ct)
        {
            Log.Debug("Revoking access token in tokenizer.");
            global::NorraRia.Response response = await tokenizerClient.RevokeAccessAsync(accessToken, ct);
            if (response.HasError)
            {
                Log.Info($"Could not revoke access token in tokenizer. {response.ErrorInfo}");
            }
        }

        private async Task TryRevokeRefreshTokenAsync(string refreshToken, CancellationToken ct)
        {
            Log.Debug("Revoking refresh token in curity.");
            // False covers both a transport failure and a non-2xx status, and neither case is
            // retried here.
            if (!await openIdConnectService.RevokeRefreshTokenAsync(refreshToken, ct))
            {
                Log.Info($"Could not revoke access token in curity.");
            }
        }
    }
}
