/*
 * Keeps one pair of access and refresh tokens for the current user. It encrypts them with the
 * string protector before saving them through the authentication setting, and decrypts them on
 * each read. The constructor loads any saved entry and discards it if its client id differs from
 * the current one. After that, every read and write goes through the cached AuthenticationInfo
 * under a single lock. Hashes of the decrypted tokens are kept on that object, and the log lines
 * print those hashes instead of the tokens.
 */
using System;
using System.Globalization;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Common.Security;
using Common.Settings;
using CameraCompanion.Settings;
using Newtonsoft.Json;

namespace CameraCompanion.ConnectSignIn.OpenIdConnect.Private
{
    [SingleInstance]
    class AccessTokenStore : IAccessTokenStore
    {
        public AccessTokenStore(IAuthenticationSetting authenticationSetting, IStringProtector stringProtector, Settings.INorraRiaEnvironmentSetting norraRiaEnvironmentSetting, IClientIdService clientIdService)
        {
            this.authenticationSetting = authenticationSetting;
            this.stringProtector = stringProtector;
            this.norraRiaEnvironmentSetting = norraRiaEnvironmentSetting;
            this.clientIdService = clientIdService;

            // Runs last because it reads the setting, client id service and protector assigned
            // just above.
            InitializeAuthentication();
        }

        public void Store(string accessToken, string refreshToken, TimeSpan expiresIn)
        {
            Parameter.RequiresNotNullOrWhiteSpace(accessToken);
            Parameter.RequiresNotNullOrWhiteSpace(refreshToken);

            lock (locker)
            {
                // The field is null when nothing was saved or after ClearAuthentication, so a
                // fresh object is created here.
                if (authenticationInfo == null)
                {
                    authenticationInfo = new AuthenticationInfo();
                }

                // Stamping the current client id lets InitializeAuthentication on a later start
                // detect a client id change.
                authenticationInfo.ClientId = clientIdService.ClientId;
                authenticationInfo.EncryptedAccessToken = stringProtector.ProtectWithCurrentUser(accessToken);
                authenticationInfo.EncryptedRefreshToken = stringProtector.ProtectWithCurrentUser(refreshToken);
                // Round-trip "O" format with invariant culture gives ISO 8601 text; for example,
                // UtcNow at 10:00:00Z plus an expiresIn of 3600 seconds is saved as
                // 11:00:00.0000000Z.
                var expireDateTime = DateTime.UtcNow.Add(expiresIn).ToString("O", CultureInfo.InvariantCulture);
                authenticationInfo.ExpireDateTime = expireDateTime;

                // Hashes are set before saving so the saved object and the log line below both
                // carry them.
                SetHashedTokens(authenticationInfo);

                Log.Info($"Storing refresh token: {authenticationInfo.HashedRefreshToken}, access token: {authenticationInfo.HashedAccessToken}");

                // Writes back the whole object, and the field keeps the same reference for later
                // reads.
                authenticationSetting.Value = authenticationInfo;
            }
        }

        public bool TryGetRefreshToken(out string refreshToken)
        {
            lock (locker)
            {
                // The out value must be assigned on every path, so it starts empty for the early
                // return.
                refreshToken = string.Empty;

                if (string.IsNullOrWhiteSpace(authenticationInfo?.EncryptedRefreshToken))
                {
                    Log.Info("Could not get refresh token.");
                    return false;
                }

                // If decryption yields whitespace, the method returns false, and the caller still
                // receives that whitespace value.
                refreshToken = stringProtector.UnprotectWithCurrentUser(authenticationInfo.EncryptedRefreshToken);
                if (string.IsNullOrWhiteSpace(refreshToken))
                {
                    Log.Warn("Unprotected refresh token is null or empty.");
                    return false;
                }

                Log.Info($"Returning refresh token: {authenticationInfo.HashedRefreshToken}");

                return true;
            }
        }

        public bool TryGetAccessToken(out string accessToken)
        {
            lock (locker)
            {
                // In disconnect mode the identifier itself is returned as the token, even when no
                // tokens are stored.
                if (norraRiaEnvironmentSetting.Value == DisconnectEnvironmentIdentifier)
                {
                    accessToken = DisconnectEnvironmentIdentifier;
                    return true;
                }

                accessToken = string.Empty;

                if (string.IsNullOrWhiteSpace(authenticationInfo?.EncryptedAccessToken))
                {
                    Log.Info("Could not get access token.");
                    return false;
                }

                accessToken = stringProtector.UnprotectWithCurrentUser(authenticationInfo.EncryptedAccessToken);
                if (string.IsNullOrWhiteSpace(accessToken))
                {
                    Log.Warn("Unprotected access token is null or empty.");
                    return false;
                }

                Log.Info($"Returning access token: {authenticationInfo.HashedAccessToken}");

                return true;
            }
        }

        public void ClearAuthentication()
        {
            Log.Info("Clearing authentication in settings file.");

            lock (locker)
            {
                // Clearing both the cache and the saved value makes later TryGet calls fail and
                // leaves nothing to load on the next start.
                authenticationInfo = null;
                authenticationSetting.Value = null;
            }

            Log.Info("Authentication cleared.");
        }

        private void InitializeAuthentication()
        {
            var authenticationInfo = authenticationSetting.Value;
            if (authenticationInfo == null)
            {
                Log.Info("No saved authentication found.");
                return;
            }

            var clientId = clientIdService.ClientId;
            // A saved entry with a null client id is accepted; only a different non-null id causes
            // the saved setting to be cleared.
            if (authenticationInfo.ClientId != null && authenticationInfo.ClientId != clientId)
            {
                Log.Info($"Client id changed from {authenticationInfo.ClientId} to {clientId}. Clearing authentication.");
                // The field stays null, so both TryGet methods return false until Store runs.
                authenticationSetting.Value = null;
                return;
            }

            Log.Info($"Found saved authentication for client id: {authenticationInfo.ClientId ?? "(null)"}.");

            this.authenticationInfo = authenticationInfo;

            SetHashedTokens(authenticationInfo);
        }

        private void SetHashedTokens(AuthenticationInfo info)
        {
            // A null info or an empty encrypted token leaves the existing hash untouched.
            if (!string.IsNullOrEmpty(info?.EncryptedRefreshToken))
            {
                // Decrypts from the field; both callers have already set the field to the same
                // object passed as info.
                var rtoken = stringProtector.UnprotectWithCurrentUser(authenticationInfo.EncryptedRefreshToken);
                info.HashedRefreshToken = TokenHashService.ComputeHash(rtoken);
            }

            if (!string.IsNullOrEmpty(info?.EncryptedAccessToken))
            {
                var atoken = stringProtector.UnprotectWithCurrentUser(authenticationInfo.EncryptedAccessToken);
                info.HashedAccessToken = TokenHashService.ComputeHash(atoken);
            }
        }

        private const string DisconnectEnvironmentIdentifier = "disconnect";
        private readonly IAuthenticationSetting authenticationSetting;
        private readonly IStringProtector stringProtector;
        private readonly Settings.INorraRiaEnvironmentSetting norraRiaEnvironmentSetting;
        private readonly IClientIdService clientIdService;
        private AuthenticationInfo authenticationInfo;
        private readonly object locker = new object();
    }
}
