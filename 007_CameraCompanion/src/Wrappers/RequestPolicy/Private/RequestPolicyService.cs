/*
 * Wraps device and HTTP calls in Polly policy stacks that refresh an access token once on
 * authentication failures, retry transient failures with configured back-off delays, and log and
 * send telemetry for each failed attempt. Every stack nests three layers: an outer fallback, then
 * the retry policy, then the refresh policy. The refresh layer sits closest to the action, so each
 * retry attempt can refresh once on its own. The fallback fires only after the retries are used
 * up, reporting the final failure as attempt maxTries. Each stack gets a request id that all of
 * its attempts share in telemetry.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Common.Net;
using CameraCompanion.OfflineMode;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.Protocols.HttpAuthentication;
using Telvonex.Vapix;
using Common.Telemetry;
using Polly;

namespace CameraCompanion.Wrappers.RequestPolicy.Private
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal sealed class RequestPolicyService : IRequestPolicyService
    {
        /// <summary>
        /// One entry per retry, in order; the list length sets how many retries follow the first
        /// try.
        /// </summary>
        private readonly IImmutableList<TimeSpan> backOffDurations;
        private readonly IOpenIdConnectRefreshService openIdConnectRefreshService;
        private readonly IOfflineState offlineState;

        /// <summary>
        /// Used only for logging and final-attempt numbering; three back-off durations give
        /// maxTries 4.
        /// </summary>
        private readonly int maxTries;

        // ReSharper disable once UnusedMember.Global
        public RequestPolicyService(IOpenIdConnectRefreshService openIdConnectRefreshService, IOfflineState offlineState) : this(RetryConstants.RetryDefaultBackOffDurations, openIdConnectRefreshService, offlineState)
        {
        }

        public RequestPolicyService(IImmutableList<TimeSpan> backOffDurations, IOpenIdConnectRefreshService openIdConnectRefreshService,
            IOfflineState offlineState)
        {
            this.backOffDurations = backOffDurations;
            this.openIdConnectRefreshService = openIdConnectRefreshService;
            this.offlineState = offlineState;
            maxTries = backOffDurations.Count + 1; // +1 is the first try outside the retry/backoff flow
        }

        /// <summary>
        /// Retries only VapixExceptions that RetryHelperMethods does not classify as non-retriable;
        /// other exceptions pass through these policies without being logged here.
        /// </summary>
        public async Task ExecuteDeviceRequestAsync(Func<Task> action, Uri uri)
        {
            var requestId = Guid.NewGuid(); // Same guid for all retries of a device operation, new guid for every new call.

            var refreshPolicy = CreateRefreshPolicy(uri);
            var vapixRetryPolicy = InternalGetVapixRetryPolicy(requestId, uri);
            var vapixFallbackPolicy = Policy
                .Handle<VapixException>(e => !RetryHelperMethods.IsNonRetriableException(e))
                .FallbackAsync((context, ct) => Task.CompletedTask,
                    (exception, context) =>
                    {
                        // The fallback reuses the retry logging with attempt set to maxTries, so a
                        // run with three durations logs 1/4, 2/4, 3/4 and then 4/4.
                        OnVapixRetry(requestId, uri, exception, maxTries);
                        exception.Rethrow();
                        return Task.CompletedTask;
                    });

            // Polly treats the first policy as outermost, so an authentication failure is
            // refreshed and re-run inside a single retry attempt.
            var policy = Policy.WrapAsync(vapixFallbackPolicy, vapixRetryPolicy, refreshPolicy);
            // CancellationToken.None means the sequence cannot be cancelled from outside; every
            // back-off delay runs to completion.
            await policy.ExecuteAsync(_ => action(), CancellationToken.None);
        }

        public async Task<TResult> ExecuteDeviceRequestAsync<TResult>(Func<Task<TResult>> action, Uri uri)
        {
            var requestId = Guid.NewGuid(); // Same guid for all retries of a device operation, new guid for every new call.
            // AsAsyncPolicy adapts the non-generic policies so they can be wrapped with the
            // TResult-typed fallback.
            var refreshPolicy = CreateRefreshPolicy(uri).AsAsyncPolicy<TResult>();

            var vapixRetryPolicy = InternalGetVapixRetryPolicy(requestId, uri).AsAsyncPolicy<TResult>();
            var vapixFallbackPolicy = Policy<TResult>
                .Handle<VapixException>(e => !RetryHelperMethods.IsNonRetriableException(e))
                .FallbackAsync((delegateResult, context, ct) => Task.FromResult(delegateResult.Result),
                    (delegateResult, context) =>
                    {
                        OnVapixRetry(requestId, uri, delegateResult.Exception, maxTries);
                        // This fallback handles only exceptions, so Exception is set whenever it
                        // fires.
                        delegateResult.Exception?.Rethrow();
                        return Task.FromResult(delegateResult.Result);
                    });

            var policy = Policy.WrapAsync(vapixFallbackPolicy, vapixRetryPolicy, refreshPolicy);
            return await policy.ExecuteAsync(_ => action(), CancellationToken.None);
        }

        /// <summary>
        /// Returns the stack instead of executing it. A transient status on the last attempt is not
        /// an exception, so the fallback logs it and hands back that final response rather than
        /// throwing.
        /// </summary>
        public IAsyncPolicy<HttpResponseMessage> GetGenericHttpPolicy(Uri uri)
        {
            // Created once per policy, so every execution of the returned policy reports the same
            // request id.
            var requestId = Guid.NewGuid();
            var refreshPolicy = CreateRefreshPolicy(uri).AsAsyncPolicy<HttpResponseMessage>();
            var retryPolicy = Policy
                .Handle<HttpRequestException>()
                .OrResult<HttpResponseMessage>(r => RetryConstants.TransientHttpErrorCodes.Contains(r.StatusCode))
                .WaitAndRetryAsync(
                    backOffDurations,
                    (delegateResult, _, attempt, _) => OnHttpRetry(requestId, uri, delegateResult, attempt));

            var fallBackPolicy = Policy<HttpResponseMessage>
                .Handle<HttpRequestException>()
                .OrResult(r => RetryConstants.TransientHttpErrorCodes.Contains(r.StatusCode))
                .FallbackAsync(
                    (delegateResult, context, ct) => Task.FromResult(delegateResult.Result),
                    (delegateResult, context) =>
                    {
                        OnHttpRetry(requestId, uri, delegateResult, maxTries);
                        delegateResult.Exception?.Rethrow();
                        return Task.FromResult(delegateResult.Result);
                    });

            return Policy.WrapAsync(fallBackPolicy, retryPolicy, refreshPolicy);
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public IAsyncPolicy CreateRefreshPolicy(Uri? uri = null)
        {
            // An online caller gets the refresh policy only when uri is null or loopback; any
            // non-loopback uri, or offline mode, gets a no-op policy.
            if ((uri != null && !uri.IsLoopback) || offlineState.IsOfflineMode)
            {
                // Refreshing tokens is only needed when communicating over the internet or over authenticated Bifrost
                // So if offline mode is turned on (and the the camera does not support pop) we never execute the refresh code.
                Log.Info("Offline mode, no access token refresh policy used.");
                return Policy.NoOpAsync();
            }

            return Policy
                .Handle<InvalidCredentialsException>() // Vapix exception.
                .Or<UnauthorizedMediaAccessException>() // Media engine exception.
                .Or<WebException>(e => e.Status == WebExceptionStatus.ProtocolError && ((HttpWebResponse)e.Response).StatusCode == HttpStatusCode.Unauthorized) // Will be the http call to the "availableImageSizes" in LiveViewFfmpegPipeline.SetupResolution.
                .OrInner<AuthenticationException>() // Can be throw in a "AuthenticationManager.AuthenticateIfOutdatedAsync".
                .RetryAsync(1, async (e, _) =>
                {
                    Log.Info("Refreshing access token.");
                    if (!await openIdConnectRefreshService.RefreshAsync())
                    {
                        Log.Info("Could not refresh access token.");
                        // Passes the original authentication exception to Rethrow.
                        e.Rethrow(); // If we are not able to update the access-token we stop all the retry-sequences.
                    }
                });
        }

        private void OnVapixRetry(Guid requestId, Uri uri, Exception exception, int attempt)
        {
            // GetBaseException reports the innermost cause, not a wrapper's message.
            Log.Info($"Request failed ({attempt}/{maxTries}). Error: {exception.GetBaseException().Message}");
            SendTelemetryDataForVapixCall(requestId, uri, exception, attempt);
        }

        private void OnHttpRetry(Guid requestId, Uri uri, DelegateResult<HttpResponseMessage> result, int attempt)
        {
            Log.Info(CreateLogMessageForHttpRetry(result, attempt, uri));
            SendTelemetryDataForHttpCall(requestId, uri, result, attempt);
        }

        /// <summary>
        /// Builds text such as "Request failed (2/4). Status code: ServiceUnavailable Uri: …",
        /// using the exception message when there is one and the status code otherwise.
        /// </summary>
        private string CreateLogMessageForHttpRetry(DelegateResult<HttpResponseMessage> result, int attempt, Uri uri)
        {
            var sb = new StringBuilder();
            sb.Append($"Request failed ({attempt}/{maxTries}). ");
            if (result.Exception != null)
                sb.Append("Error: " + result.Exception.GetBaseException().Message);
            else
                sb.Append("Status code: " + result.Result.StatusCode);
            if (uri != null)
                sb.Append(" Uri: " + RetryHelperMethods.ToTrackFormattedString(uri, true) + ".");
            return sb.ToString();
        }

        private IAsyncPolicy InternalGetVapixRetryPolicy(Guid requestId, Uri uri)
        {
            // Uses the same handler predicate as the fallback, so both layers agree on which
            // exceptions count as retriable.
            return Policy
                .Handle<VapixException>(e => !RetryHelperMethods.IsNonRetriableException(e))
                .WaitAndRetryAsync(
                    backOffDurations,
                    (e, _, attempt, _) => OnVapixRetry(requestId, uri, e, attempt));
        }

        private static void SendTelemetryDataForVapixCall(Guid requestId, Uri uri, Exception exception, int attempt)
        {
            // Device calls have no response object, so only the exception is recorded.
            SendTelemetryData(requestId, uri, true, exception, null, attempt);
        }

        private static void SendTelemetryDataForHttpCall(Guid requestId, Uri uri, DelegateResult<HttpResponseMessage> result, int attempt)
        {
            SendTelemetryData(requestId, uri, false, result.Exception, result.Result, attempt);
        }

        private static void SendTelemetryData(Guid requestId, Uri uri, bool isVapixCall, Exception exception,
            HttpResponseMessage response, int attempt)
        {
            // Every event, device or generic HTTP, goes under the same category and label;
            // IsVapixCall tells them apart.
            var data = TrackData.Create()
                .AddRequestId(requestId)
                .AddEndpoint(uri)
                .AddException(exception)
                .AddResponse(response)
                .AddAttempt(attempt)
                .AddIsVapixCall(isVapixCall);
            Track.Event(TelemetryCategory.Diagnostics, TelemetryLabel.VapixRequest, data);
        }
    }
}
