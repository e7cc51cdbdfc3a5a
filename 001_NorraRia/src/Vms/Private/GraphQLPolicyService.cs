/*
 * Builds a per-query Polly policy for GraphQL requests that nests a 30-second timeout inside a
 * one-shot token refresh, inside a back-off retry. Each try is timed on its own. An
 * unauthenticated failure triggers a token refresh and one more try. Transient HTTP status codes,
 * connection errors and timeouts are retried with the provider's delays, and each retry is logged
 * and reported to telemetry.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using NorraRia.Common.Net;
using Telvonex.Core.Logging;
using GraphQL;
using GraphQL.Client.Http;
using Polly;
using Polly.Retry;
using Polly.Timeout;

namespace NorraRia.Vms.Private
{
    internal class GraphQLPolicyService : IGraphQLPolicyService
    {
        private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(30);
        private static readonly HttpStatusCode[] TransientHttpErrorCodes = {
            HttpStatusCode.RequestTimeout,
            HttpStatusCode.InternalServerError,
            HttpStatusCode.BadGateway,
            HttpStatusCode.ServiceUnavailable,
            HttpStatusCode.GatewayTimeout
        };

        private readonly IOpenIdConnectRefreshService openIdConnectRefreshService;
        private readonly IRetryBackOffDurationProvider retryBackOffDurationProvider;
        private readonly IVmsTelemetryHelper vmsTelemetryHelper;

        public GraphQLPolicyService(IOpenIdConnectRefreshService openIdConnectRefreshService,
            IRetryBackOffDurationProvider retryBackOffDurationProvider, IVmsTelemetryHelper vmsTelemetryHelper)
        {
            this.openIdConnectRefreshService = openIdConnectRefreshService;
            this.retryBackOffDurationProvider = retryBackOffDurationProvider;
            this.vmsTelemetryHelper = vmsTelemetryHelper;
        }

        public AsyncPolicy<GraphQLResponse<T>> CreatePolicy<T>()
        {
            var timeoutPolicy = Policy.TimeoutAsync(RequestTimeout);
            // Either a 401 exception or an UNAUTHENTICATED code in the response errors counts as
            // an access error. The refresh runs before the single retry, and a failed refresh is
            // only logged, so the retry still happens.
            var lazyWhenAccessError = Policy
                .Handle<GraphQLHttpRequestException>(e => e.StatusCode == HttpStatusCode.Unauthorized)
                .OrResult<GraphQLResponse<T>>(r => r.Errors != null && HasAuthenticationError(r.Errors))
                .RetryAsync(1, async (r, t, _) =>
                {
                    Log.Info($"Refreshing access token.");

                    var refreshSucceeded = await openIdConnectRefreshService.RefreshAsync();

                    if (!refreshSucceeded)
                    {
                        Log.Warn($"Could not refresh access token.");
                    }
                });

            var retryPolicy = Policy
                .Handle<GraphQLHttpRequestException>(e => TransientHttpErrorCodes.Contains(e.StatusCode))
                .Or<HttpRequestException>()
                .Or<TimeoutRejectedException>()
                .WaitAndRetryAsync(retryBackOffDurationProvider.Durations, (e, t, n, _) =>
                {
                    Log.Info(
                        $"GraphQL Retry {n} after {t.Seconds} s for query of type {typeof(T).Name}. Exception: {e}");
                    vmsTelemetryHelper.TrackRetryData<T>(n, t, e);
                });

            // This wrap order puts the retry outermost and the timeout innermost. With delays of 0
            // and 3 s and one refresh retry, a query can run at most six times: three outer
            // attempts of up to two tries each.
            return retryPolicy.WrapAsync(lazyWhenAccessError).WrapAsync(timeoutPolicy);
        }

        private static bool HasAuthenticationError(GraphQLError[] errors)
        {
            // Null errors and errors without extensions are skipped. Matching uses the string form
            // of the "code" extension.
            return errors
                .Where(e => e?.Extensions != null)
                .Select(e => e.Extensions)
                .Any(@extension => @extension.TryGetValue("code", out var code) && code.ToString() == GraphQLErrorCodes.Unauthenticated);
        }
    }
}
