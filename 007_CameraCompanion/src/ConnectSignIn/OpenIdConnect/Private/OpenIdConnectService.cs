/*
 * Builds the browser authorization request for an OpenID Connect sign-in with a PKCE code
 * challenge and a state value, then posts form-encoded requests to the token endpoint (code
 * exchange and refresh) and the revocation endpoint. Each public call builds a parameter
 * dictionary and hands it to CallAsync, which sends it through a Polly retry and timeout policy.
 * CallAsync returns the body and status of whatever response finally arrives, or a failed
 * ServiceResponse when an exception escapes. The handler methods then check the status and
 * deserialize the JSON body through ParseJsonResponse. Logs and telemetry carry hashes of refresh
 * tokens rather than the tokens, and endpoint addresses can be overridden by the addresses
 * setting.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Common.Net;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Common.Service;
using CameraCompanion.NorraRia.Private;
using CameraCompanion.ConnectSignIn.Private;
using CameraCompanion.Telemetry;
using Common.Telemetry;
using Newtonsoft.Json;
using Polly;
using Polly.Timeout;
using Polly.Wrap;

namespace CameraCompanion.ConnectSignIn.OpenIdConnect.Private
{
    internal class OpenIdConnectService : IOpenIdConnectService
    {
        /// <summary>
        /// The same value goes into the authorization query and the code-exchange body, and OAuth
        /// servers compare the two, so changing it in one place only breaks the exchange.
        /// </summary>
        public const string CallbackRedirectUri = "https://localhost/companion?callback";

        /// <summary>
        /// Fallback addresses, used only when the matching value from the addresses setting is
        /// null, empty or whitespace.
        /// </summary>
        private const string TokenEndpoint = "https://auth.vendor.example/oauth2/oauth-token";
        private const string AuthorizationEndpoint = "https://auth.vendor.example/oauth2/oauth-authorize";
        private const string RevocationEndpoint = "https://auth.vendor.example/oauth2/oauth-revoke";

        private const string MediaTypeApplicationXWwwFormUrlEncoded = "application/x-www-form-urlencoded";
        /// <summary>
        /// Only this exact error code from a refresh maps to RefreshError.InvalidGrant, and any
        /// other code maps to UnspecifiedError.
        /// </summary>
        private const string InvalidGrantResponseError = "invalid_grant";
        /// <summary>
        /// Polly's RetryAsync counts retries after the first try, so a request is sent at most
        /// three times.
        /// </summary>
        private const int RetryCount = 2;
        /// <summary>
        /// The timeout policy is wrapped inside the retry policy, so each attempt gets its own 15
        /// seconds and one call can take about 45 seconds in total before the retries run out.
        /// </summary>
        private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(15);

        private readonly IHttpClientWrapper httpClientWrapper;
        private readonly Themes.ISelectedThemeSetting selectedThemeSetting;
        /// <summary>
        /// The client id is sent in every request body and added to most telemetry events.
        /// </summary>
        private readonly IClientIdService clientIdService;
        private readonly INorraRiaAddressesSetting norraRiaAddressesSetting;

        public OpenIdConnectService(IHttpClientWrapper httpClientWrapper,
            Themes.ISelectedThemeSetting selectedThemeSetting,
            IClientIdService clientIdService,
            INorraRiaAddressesSetting norraRiaAddressesSetting)
        {
            this.httpClientWrapper = httpClientWrapper;
            this.selectedThemeSetting = selectedThemeSetting;
            this.clientIdService = clientIdService;
            this.norraRiaAddressesSetting = norraRiaAddressesSetting;
        }

        /// <summary>
        /// The endpoints the cloud addresses setting gives, else the constants above.
        /// </summary>
        private string TokenAddress => Given(this.norraRiaAddressesSetting.Value.TokenEndpoint, TokenEndpoint);

        private string AuthorizationAddress => Given(this.norraRiaAddressesSetting.Value.AuthorizationEndpoint, AuthorizationEndpoint);

        private string RevocationAddress => Given(this.norraRiaAddressesSetting.Value.RevocationEndpoint, RevocationEndpoint);

        /// <summary>
        /// Returns the challenge info and the state together with the URI, so the caller keeps what
        /// the callback check and the later code exchange need; no network call is made here.
        /// </summary>
        public AuthenticationRequest CreateAuthenticationRequest()
        {
            // A new challenge object is created for every request, so two sign-in attempts never
            // share a challenge.
            CodeChallengeInfo codeChallengeInfo = new CodeChallengeInfo();
            // Format "N" gives 32 hex digits with no hyphens, which needs no escaping in the
            // query.
            string state = CreateUniqueState();
            Log.Info("Creating authentication request.");
            // ToQueryString URL-encodes these values, and the theme is sent as the lowercase name
            // of the valid theme value.
            Dictionary<string, string> queryParameters = new Dictionary<string, string>
            {
                { "client_id", clientIdService.ClientId },
                { "response_type", "code" },
                { "scope", "openid profile email" },
                { "redirect_uri", CallbackRedirectUri },
                { "state", state },
                { "code_challenge", codeChallengeInfo.CodeChallenge },
                { "code_challenge_method", codeChallengeInfo.CodeChallengeMethod },
                { "theme", selectedThemeSetting.GetValidTheme().ToString().ToLowerInvariant() }
            };

            // Assigning Query replaces any query string that a configured authorization address
            // already had.
            UriBuilder authorizationUriBuilder = new UriBuilder(AuthorizationAddress)
            {
                Query = ToQueryString(queryParameters)
            };

            return new AuthenticationRequest(authorizationUriBuilder.Uri, codeChallengeInfo, state);
        }

        /// <summary>
        /// Exchanges an authorization code for tokens. A transport failure, a non-2xx status, an
        /// empty body and malformed JSON all come back as the same FailedResponse.
        /// </summary>
        public async Task<ServiceResponse<TokenResponse>> GetAccessTokenAsync(string code,
            string codeVerifier,
            CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(code);
            Parameter.RequiresNotNullOrWhiteSpace(codeVerifier);

            Log.Info("Getting access token.");
            // No refresh token exists yet, so the telemetry event carries a null hash.
            TrackData(nameof(GetAccessTokenAsync));

            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "client_id", clientIdService.ClientId },
                { "grant_type", "authorization_code" },
                { "code", code },
                { "redirect_uri", CallbackRedirectUri },
                { "code_verifier", codeVerifier }
            };

            // An empty string stands in for the hash in log and telemetry fields, since there is
            // no refresh token to hash.
            ServiceResponse<(string Body, HttpStatusCode StatusCode)> response = await CallAsync(TokenAddress,
                parameters,
                string.Empty,
                ct,
                nameof(GetAccessTokenAsync));

            // CallAsync fails only when an exception escapes the retries; 4xx and 5xx responses
            // still arrive here as results.
            if (!response.TryGetResult(out (string body, HttpStatusCode httpStatusCode) result))
            {
                return ServiceResponse<TokenResponse>.FailedResponse;
            }

            ServiceResponse<TokenResponse> parsedContent = HandleAccessTokenResponse(result);
            if (parsedContent.TryGetResult(out TokenResponse tokenResponse))
            {
                // Hashes of the tokens are logged rather than the tokens themselves.
                Log.Info(
                    $"Got refresh token: {TokenHashService.ComputeHash(tokenResponse.RefreshToken)}, access token: {TokenHashService.ComputeHash(tokenResponse.AccessToken)}");
            }

            return parsedContent;
        }

        /// <summary>
        /// Refreshes tokens. The result is either the new tokens or an error, where InvalidGrant is
        /// kept apart from all other failures so a caller can tell a rejected refresh token from a
        /// transient problem.
        /// </summary>
        public async Task<RefreshResponse> RefreshAccessTokenAsync(string refreshToken, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(refreshToken);

            // The hash is computed once and reused in the log line, the telemetry event, retry
            // messages and the error handlers.
            string hashedRefreshToken = TokenHashService.ComputeHash(refreshToken);
            Log.Info($"Refreshing access token, refresh token: {hashedRefreshToken}");
            TrackData(nameof(RefreshAccessTokenAsync), hashedRefreshToken);

            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "client_id", clientIdService.ClientId },
                { "grant_type", "refresh_token" },
                { "refresh_token", refreshToken }
            };

            ServiceResponse<(string Body, HttpStatusCode StatusCode)> response = await CallAsync(TokenAddress,
                parameters,
                hashedRefreshToken,
                ct,
                nameof(RefreshAccessTokenAsync)
            );

            if (!response.TryGetResult(out (string body, HttpStatusCode httpStatusCode) result))
            {
                // A transport failure is never reported as InvalidGrant, because the server's
                // answer is unknown.
                return new RefreshResponseError(RefreshError.UnspecifiedError);
            }

            // The partial token only goes into the invalid-grant telemetry event.
            return HandleRefreshResponse(result, hashedRefreshToken, CreatePartOfToken(refreshToken));
        }

        /// <summary>
        /// Returns true only for a 2xx status; the response body is never read, and a transport
        /// failure gives false.
        /// </summary>
        public async Task<bool> RevokeRefreshTokenAsync(string refreshToken, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(refreshToken);

            string hashedRefreshToken = TokenHashService.ComputeHash(refreshToken);
            Log.Info($"Revoking refresh token: {hashedRefreshToken}.");
            TrackData(nameof(RevokeRefreshTokenAsync), hashedRefreshToken);

            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "client_id", clientIdService.ClientId },
                { "token", refreshToken },
                { "token_type_hint", "refresh_token" }
            };

            ServiceResponse<(string Body, HttpStatusCode StatusCode)> response = await CallAsync(RevocationAddress,
                parameters,
                hashedRefreshToken,
                ct,
                nameof(RevokeRefreshTokenAsync)
            );

            if (!response.TryGetResult(out (string body, HttpStatusCode httpStatusCode) result))
            {
                return false;
            }

            return IsSuccessStatusCode(result.httpStatusCode);
        }

        private RefreshResponse HandleRefreshResponse((string body, HttpStatusCode httpStatusCode) response,
            string oldHashedRefreshToken, string partOfToken)
        {
            // CallAsync has already logged and tracked a non-2xx response, so this branch only
            // classifies the error body.
            if (!IsSuccessStatusCode(response.httpStatusCode))
            {
                return HandleRefreshErrorResponse(response, oldHashedRefreshToken, partOfToken);
            }

            ServiceResponse<RefreshResponseResult> parsedContent = ParseJsonResponse<RefreshResponseResult>(
                response.body,
                TokenAddress,
                oldHashedRefreshToken
            );

            if (!parsedContent.TryGetResult(out RefreshResponseResult refreshResponseResult))
            {
                // A 2xx response with an empty or malformed body counts as an unspecified error.
                return new RefreshResponseError(RefreshError.UnspecifiedError);
            }

            string newHashedRefreshToken = TokenHashService.ComputeHash(refreshResponseResult.RefreshToken);
            Log.Info(
                $"Got new refresh token: {newHashedRefreshToken}, new access token: {TokenHashService.ComputeHash(refreshResponseResult.AccessToken)}, old refresh token: {oldHashedRefreshToken}, ");
            // The event links the old hash to the new one, so a chain of refreshes can be followed
            // in telemetry.
            TrackRefreshedToken(oldHashedRefreshToken, newHashedRefreshToken);

            // The parsed result is returned directly as the success case of RefreshResponse.
            return refreshResponseResult;
        }

        private ServiceResponse<TokenResponse> HandleAccessTokenResponse(
            (string body, HttpStatusCode httpStatusCode) response)
        {
            if (!IsSuccessStatusCode(response.httpStatusCode))
            {
                // The body of a failed code exchange is not parsed; its details exist only in what
                // CallAsync logged.
                return ServiceResponse<TokenResponse>.FailedResponse;
            }

            return ParseJsonResponse<TokenResponse>(
                response.body,
                TokenAddress,
                string.Empty
            );
        }

        /// <summary>
        /// Parses the OAuth error body of a failed refresh. Only error "invalid_grant" becomes
        /// InvalidGrant and sends an extra telemetry event; any other code, an empty body or
        /// unparseable JSON becomes UnspecifiedError.
        /// </summary>
        private RefreshResponse HandleRefreshErrorResponse(
            (string body, HttpStatusCode httpStatusCode) response,
            string hashedRefreshToken, string partOfToken)
        {
            ServiceResponse<ErrorResponse> parsedContent = ParseJsonResponse<ErrorResponse>(
                response.body,
                TokenAddress,
                hashedRefreshToken
            );

            if (parsedContent.TryGetResult(out ErrorResponse errorResponse))
            {
                RefreshResponseError refreshResponseError = new RefreshResponseError(
                    errorResponse.Error == InvalidGrantResponseError
                        ? RefreshError.InvalidGrant
                        : RefreshError.UnspecifiedError);

                if (refreshResponseError.RefreshError == RefreshError.InvalidGrant)
                {
                    TrackInvalidGrant(response.httpStatusCode, response.body, partOfToken, hashedRefreshToken);
                }

                Log.Info($"Got refresh error: {refreshResponseError.RefreshError}");
                return refreshResponseError;
            }

            // Reached when the error body was empty or not JSON, so no refresh error is logged
            // here.
            return new RefreshResponseError(RefreshError.UnspecifiedError);
        }

        /// <summary>
        /// CallerMemberName fills memberName with the calling method's name, for example
        /// HandleRefreshResponse, which then appears in the warning and in telemetry.
        /// </summary>
        private ServiceResponse<T> ParseJsonResponse<T>(string body, string endpoint, string hashedRefreshToken,
            [CallerMemberName] string memberName = null)
        {
            // An empty body fails at once, with no log line or telemetry event.
            if (string.IsNullOrEmpty(body))
            {
                return ServiceResponse<T>.FailedResponse;
            }

            try
            {
                return new ServiceResponse<T>(JsonConvert.DeserializeObject<T>(body));
            }
            catch (JsonException e)
            {
                // The raw body goes into the warning so the unparseable content can be inspected.
                string message =
                    $"Error when converting to JSON. Caller: {memberName} Content: {body}, refresh token: {hashedRefreshToken}.";
                Log.Warn($"{message}\nException: {e}");
                TrackErrorMessage(message, e, endpoint, memberName, hashedRefreshToken);
                return ServiceResponse<T>.FailedResponse;
            }
        }

        /// <summary>
        /// Returns body and status for any response that completes, including a 4xx, or a 5xx still
        /// present after the last retry. Only an exception caught by the filter below gives
        /// FailedResponse, and callers decide what a status means.
        /// </summary>
        private async Task<ServiceResponse<(string Body, HttpStatusCode StatusCode)>> CallAsync(string endpoint,
            Dictionary<string, string> bodyParameters,
            string hashedRefreshToken,
            CancellationToken cancellationToken,
            [CallerMemberName] string memberName = null)
        {
            try
            {
                // The policy is built per call, so the retry callback can capture this call's
                // endpoint, caller and hash.
                AsyncPolicyWrap<HttpResponseMessage> retryPolicy = CreateRetryPolicy(endpoint, memberName, hashedRefreshToken);

                using (HttpResponseMessage response = await retryPolicy.ExecuteAsync(async ct =>
                {
                    // A new request message is built for every attempt, because HttpClient refuses
                    // to send the same HttpRequestMessage twice; it is disposed once its attempt
                    // finishes.
                    using (HttpRequestMessage message = CreateRequestMessage(endpoint, bodyParameters))
                    {
                        return await httpClientWrapper.SendAsync(message, ct);
                    }
                }, cancellationToken))
                {
                    // The content is read before the status check so it can go into the warning
                    // and telemetry for a failed response.
                    string content = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        string message =
                            $"Unsuccessful status code when calling {endpoint}. Caller {memberName}. Status code: {response.StatusCode}, content: {content}, refresh token: {hashedRefreshToken}";

                        Log.Warn(message);
                        TrackErrorMessage(message, response.StatusCode, endpoint, memberName, content,
                            hashedRefreshToken);
                    }

                    // The response is disposed when the using block ends, so only the string
                    // content and status leave this method.
                    return new ServiceResponse<(string Body, HttpStatusCode StatusCode)>((content,
                        response.StatusCode));
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                string message =
                    $"Exception when calling {endpoint}. Caller: {memberName}, refresh token: {hashedRefreshToken}.";
                Log.Warn($"{message}\nException: {e}");
                TrackErrorMessage(message, e, endpoint, memberName, hashedRefreshToken);
            }

            return ServiceResponse<(string Body, HttpStatusCode StatusCode)>.FailedResponse;
        }

        /// <summary>
        /// Retries HttpRequestException, a per-attempt timeout, or any status of 500 and above; a
        /// 4xx such as a 400 with invalid_grant returns at once. Three 503 responses in a row give
        /// retry 1, retry 2, then the third 503 goes back to CallAsync.
        /// </summary>
        private AsyncPolicyWrap<HttpResponseMessage> CreateRetryPolicy(string endpoint, string caller,
            string hashedRefreshToken)
        {
            // Polly's default optimistic timeout works by cancelling the token it passes to the
            // delegate, which CallAsync forwards to SendAsync.
            AsyncTimeoutPolicy<HttpResponseMessage> timeoutPolicy = Policy.TimeoutAsync<HttpResponseMessage>(RequestTimeout);

            return Policy
                .Handle<HttpRequestException>()
                .Or<TimeoutRejectedException>()
                .OrResult<HttpResponseMessage>(
                    r => ((int) r.StatusCode) >= 500)
                .RetryAsync(
                    RetryCount,
                    async (result, count) =>
                    {
                        // Polly numbers retries from 1, so the messages read "1/2" and then "2/2".
                        string message = $"Retry count {count}/{RetryCount} when calling {endpoint}. Caller: {caller}, refresh token: {hashedRefreshToken}";
                        // Exactly one of Exception and Result is set, depending on whether the
                        // attempt threw or returned a 5xx.
                        if (result.Exception != null)
                        {
                            TrackErrorMessage($"{message}", result.Exception, endpoint, caller, hashedRefreshToken);
                            Log.Warn($"{message}. Exception: {result.Exception}");
                        }
                        else if (result.Result != null)
                        {
                            // The body of the 5xx response is read so its content can be added to
                            // telemetry.
                            string content = await result.Result.Content.ReadAsStringAsync();
                            TrackErrorMessage(message, result.Result.StatusCode, endpoint, caller, content,
                                hashedRefreshToken);
                            Log.Warn($"{message}. StatusCode: {result.Result.StatusCode}");
                        }
                    })
                .WrapAsync(timeoutPolicy);
        }

        /// <summary>
        /// Builds the POST with the parameters as a form body; the text/plain type that
        /// StringContent sets by default is replaced with the form media type.
        /// </summary>
        private static HttpRequestMessage CreateRequestMessage(string endpoint,
            Dictionary<string, string> bodyParameters)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, endpoint);

            string queryString = ToQueryString(bodyParameters);
            request.Content = new StringContent(queryString);
            request.Content.Headers.ContentType =
                new MediaTypeHeaderValue(MediaTypeApplicationXWwwFormUrlEncoded);

            return request;
        }

        /// <summary>
        /// ParseQueryString(string.Empty) returns a collection whose ToString URL-encodes keys and
        /// values and joins them with '&amp;', so {"scope": "openid profile email"} becomes
        /// scope=openid+profile+email. Pairs follow the dictionary's enumeration order.
        /// </summary>
        private static string ToQueryString(Dictionary<string, string> queryParameters)
        {
            System.Collections.Specialized.NameValueCollection httpValueCollection =
                System.Web.HttpUtility.ParseQueryString(string.Empty);

            foreach (string key in queryParameters.Keys)
            {
                httpValueCollection.Add(key, queryParameters[key]);
            }

            return httpValueCollection.ToString();
        }

        /// <summary>
        /// Null, empty or whitespace-only setting values fall back to the default, so "  " uses the
        /// constant.
        /// </summary>
        private static string Given(string address, string defaultAddress)
        {
            return string.IsNullOrWhiteSpace(address) ? defaultAddress : address;
        }

        private static string CreateUniqueState()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Static, so unlike the other telemetry helpers it adds no client id; the hash is null for
        /// the code exchange.
        /// </summary>
        private static void TrackData(string message, string hashedRefreshToken = null)
        {
            TrackData trackData = new TrackData()
                .Add("HashedRefreshToken", hashedRefreshToken)
                .AddName(message);

            Track.Event(TelemetryCategory.Debug, TelemetryLabel.Authentication, trackData);
        }

        /// <summary>
        /// This overload records a completed HTTP response, with its status and content; the one
        /// further down records an exception instead.
        /// </summary>
        private void TrackErrorMessage(string message, HttpStatusCode httpStatusCode, string endpoint, string caller,
            string responseContent, string hashedRefreshToken)
        {
            TrackData trackData = new TrackData()
                .AddErrorMessage(message)
                .Add("HttpStatusCode", (int) httpStatusCode)
                .Add("Endpoint", endpoint)
                .Add("Caller", caller)
                .Add("ClientId", clientIdService.ClientId)
                .Add("HashedRefreshToken", hashedRefreshToken)
                .Add("ResponseContent", responseContent);

            Track.Event(TelemetryCategory.Error, TelemetryLabel.Authentication, trackData);
        }

        /// <summary>
        /// Sent under the Debug category, not the Error category, together with the half-masked
        /// token from CreatePartOfToken.
        /// </summary>
        private void TrackInvalidGrant(HttpStatusCode httpStatusCode, string responseContent,
            string partOfRefreshToken, string hashedRefreshToken)
        {
            TrackData trackData = new TrackData()
                .AddName("Invalid grant")
                .Add("HttpStatusCode", (int) httpStatusCode)
                .Add("ClientId", clientIdService.ClientId)
                .Add("PartOfRefreshToken", partOfRefreshToken)
                .Add("HashedRefreshToken", hashedRefreshToken)
                .Add("ResponseContent", responseContent);

            Track.Event(TelemetryCategory.Debug, TelemetryLabel.Authentication, trackData);
        }

        /// <summary>
        /// Called only after a successful refresh whose body parsed.
        /// </summary>
        private void TrackRefreshedToken(string oldHashedRefreshToken, string newHashedRefreshToken)
        {
            TrackData trackData = new TrackData()
                .AddName("Token refresh")
                .Add("ClientId", clientIdService.ClientId)
                .Add("OldHashedRefreshToken", oldHashedRefreshToken)
                .Add("NewHashedRefreshToken", newHashedRefreshToken);

            Track.Event(TelemetryCategory.Debug, TelemetryLabel.Authentication, trackData);
        }

        private void TrackErrorMessage(string message, Exception exception, string endpoint, string caller,
            string hashedRefreshToken)
        {
            TrackData trackData = new TrackData()
                .AddErrorMessage(message)
                .Add("Endpoint", endpoint)
                .Add("Caller", caller)
                .Add("ClientId", clientIdService.ClientId)
                .Add("HashedRefreshToken", hashedRefreshToken)
                .AddExceptionMessage(exception.ToString());

            Track.Event(TelemetryCategory.Error, TelemetryLabel.Authentication, trackData);
        }

        /// <summary>
        /// Keeps the first half of the token, rounded down, and adds "****": a 10-character token
        /// gives 5 characters plus the mask and a 7-character token gives 3, while tokens shorter
        /// than 2 characters give an empty string.
        /// </summary>
        private static string CreatePartOfToken(string token)
        {
            if (token.Length < 2)
            {
                return string.Empty;
            }

            return token.Substring(0, token.Length / 2) + "****";
        }

        /// <summary>
        /// Uses the same 200–299 range as HttpResponseMessage.IsSuccessStatusCode, but works on the
        /// bare status code that the handlers receive in the tuple.
        /// </summary>
        private static bool IsSuccessStatusCode(HttpStatusCode statusCode)
        {
            return (int) statusCode >= 200 && (int) statusCode <= 299;
        }
    }
}
