/*
 * Refreshes the OpenID Connect access token from the stored refresh token and lets concurrent
 * callers share one refresh. RefreshAsync runs at most one refresh at a time, and callers arriving
 * meanwhile get the same task. A successful refresh stores the new tokens, sends the access token
 * to the cloud bridge and reports the session valid. Failures go to the session notifier only
 * while the account is signed in, which the constructor tracks from account-change notifications.
 */
namespace CameraCompanion.NorraRia.Private
{
    using global::Common.Mediating;
    using System;
    using System.Reactive.Linq;
    using System.Threading.Tasks;
    using global::NorraRia.Common.Net;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using NorraRia;
    using NorraRia.CloudBridge;
    using NorraRia.Events;
    using NorraRia.Events.Notifications;
    using NorraRia.Users;
    using CameraCompanion.ConnectSignIn.OpenIdConnect;

    [SingleInstance]
    internal class OpenIdConnectRefreshService : IOpenIdConnectRefreshService
    {
        private readonly IOpenIdConnectService openIdConnectService;
        private readonly ICloudBridgeService cloudBridgeService;
        private readonly IAccessTokenStore accessTokenStore;
        private readonly ISessionNoLongerValidNotifier sessionNoLongerValidNotifier;

        private bool isUpdating;
        /// <summary>
        /// The running refresh completes this. It is replaced under updateSync whenever a new
        /// refresh begins, so joining callers get the current round's task.
        /// </summary>
        private TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
        private readonly object updateSync = new object();
        /// <summary>
        /// This is true only after a SignedIn notification; any other account action, including
        /// SigningOut, turns it off.
        /// </summary>
        private bool notifyFailedTokenRefreshAttempts;

        public OpenIdConnectRefreshService(
            IOpenIdConnectService openIdConnectService,
            ICloudBridgeService cloudBridgeService,
            IAccessTokenStore accessTokenStore,
            ISessionNoLongerValidNotifier sessionNoLongerValidNotifier,
            IMediator mediator)
        {
            this.openIdConnectService = openIdConnectService;
            this.cloudBridgeService = cloudBridgeService;
            this.accessTokenStore = accessTokenStore;
            this.sessionNoLongerValidNotifier = sessionNoLongerValidNotifier;
            var accountChanged = mediator.DataObservable<AccountChangedNotification>();
            accountChanged.Subscribe(n => { notifyFailedTokenRefreshAttempts = n.Action == AccountChangedAction.SignedIn; });
        }

        public Task<bool> RefreshAsync()
        {
            // Checking and setting isUpdating under one lock stops two simultaneous callers from
            // both starting a refresh.
            lock (updateSync)
            {
                if (isUpdating)
                {
                    Log.Debug("Refresh of access token is ongoing.");
                    return tcs.Task;
                }

                Log.Info("Starting refresh of access token.");
                tcs = new TaskCompletionSource<bool>();
                isUpdating = true;
            }

            // This call is made outside the lock, so the awaited network work does not hold it.
            return InternalRefreshAsync();
        }

        private async Task<bool> InternalRefreshAsync()
        {
            var result = false;
            try
            {
                result = await RefreshAccessTokenAsync();
            }
            finally
            {
                // This runs even when the refresh throws. The result then stays false, so joined
                // callers receive false and only the caller that started the refresh sees the
                // exception. Clearing isUpdating lets the next call start a fresh refresh.
                lock (updateSync)
                {
                    tcs.SetResult(result);
                    isUpdating = false;
                }
            }

            return result;
        }

        private async Task<bool> RefreshAccessTokenAsync()
        {
            if (!accessTokenStore.TryGetRefreshToken(out var refreshToken))
            {
                Log.Info("No refresh token found. Skipping refresh.");
                return false;
            }

            Log.Info("Refreshing access token.");
            var refreshResponse = await openIdConnectService.RefreshAccessTokenAsync(refreshToken, System.Threading.CancellationToken.None);
            if (refreshResponse is RefreshResponseError refreshResponseError)
            {
                // InvalidGrant first reports Invalid and then the general Error report that every
                // error response gets.
                if (refreshResponseError.RefreshError == RefreshError.InvalidGrant)
                {
                    HandleFailedTokenRefresh(RefreshTokenChangedState.Invalid);
                }

                HandleFailedTokenRefresh(RefreshTokenChangedState.Error);
                return false;
            }

            Log.Info("Successfully refreshed access token.");
            // A missing refresh token here is treated as a sign-out during the await. The new
            // tokens are then discarded, and the call still returns true.
            if (!accessTokenStore.TryGetRefreshToken(out _))
            {
                Log.Info("No refresh token in token store, user has signed out while the refresh call executed. Skipping store of newly refreshed access tokens.");
                return true;
            }

            // A response that is neither an error nor a result returns true without storing
            // anything. Tokens are stored before the cloud-bridge update. If that update throws,
            // the new tokens stay stored, no Valid notification is sent, and waiting callers get
            // false.
            if (refreshResponse is RefreshResponseResult refreshResponseResult)
            {
                // Store new access and refresh tokens
                accessTokenStore.Store(refreshResponseResult.AccessToken, refreshResponseResult.RefreshToken, refreshResponseResult.ExpiresIn);

                // Update cloud bridge
                await UpdateAccessTokenInCloudBridgeAsync(refreshResponseResult.AccessToken);

                // Notify mediator that the access token has been refreshed.
                sessionNoLongerValidNotifier.Notify(RefreshTokenChangedState.Valid);
            }

            return true;
        }

        private void HandleFailedTokenRefresh(RefreshTokenChangedState state)
        {
            if (notifyFailedTokenRefreshAttempts)
            {
                Log.Info("Notifying session no longer valid.");
                sessionNoLongerValidNotifier.Notify(state);
            }

            // If there was something wrong with the refresh response, let the user try again.
            Log.Info("Could not get the refresh response.");
        }

        private async Task UpdateAccessTokenInCloudBridgeAsync(string accessToken)
        {
            Log.Info($"Updating access token in cloud bridge.");
            await cloudBridgeService.UpdateAccessTokenAsync(accessToken, System.Threading.CancellationToken.None);
        }
    }
}
