/*
 * Sends GraphQL queries and mutations to the VMS API, adding an access token, a per-call policy,
 * timing telemetry and logging. The GraphQL HTTP client is built once in the constructor from the
 * configured address and the product name and version; this class holds it and disposes it.
 * SendQueryAsync and SendMutationAsync differ only in the client call they pass to
 * WithAccessTokenRefreshAsync. That method runs the call inside the policy, reapplies the
 * Authorization header before each run, records timing and logs the outcome. Responses that carry
 * GraphQL errors are returned to the caller, while exceptions are tracked, logged and rethrown.
 */
using System;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using GraphQL;
using GraphQL.Client.Http;
using Polly;

namespace NorraRia.Vms.Private
{
    [SingleInstance]
    internal class VmsClient : IVmsClient, IDisposable
    {
        private readonly Common.Net.IAccessTokenHeaderProvider accessTokenHeaderProvider;
        private readonly IGraphQLPolicyService graphQLPolicyService;
        private readonly IVmsTelemetryHelper vmsTelemetryHelper;
        private readonly Common.IJsonSerializer jsonSerializer;
        private readonly Func<string, Telemetry.ITelemetryMeasureTime> telemetryMeasureTimeProvider;
        private readonly global::GraphQL.Client.Abstractions.IGraphQLClient graphQLClient;

        /// <summary>
        /// Trim runs first and then every space is removed, so a product name " My App " reaches
        /// the client factory as "MyApp". A null name or version throws here.
        /// </summary>
        public VmsClient(IEnvironmentProvider environmentProvider,
            Common.Net.IAccessTokenHeaderProvider accessTokenHeaderProvider,
            IGraphQLPolicyService graphQLPolicyService,
            IVmsTelemetryHelper vmsTelemetryHelper,
            IGraphQLHttpClientFactory graphQLHttpClientFactory,
            IProductHeaderProvider productHeaderProvider,
            Common.IJsonSerializer jsonSerializer,
            Func<string, Telemetry.ITelemetryMeasureTime> telemetryMeasureTimeProvider)
        {
            this.accessTokenHeaderProvider = accessTokenHeaderProvider;
            this.graphQLPolicyService = graphQLPolicyService;
            this.vmsTelemetryHelper = vmsTelemetryHelper;
            this.jsonSerializer = jsonSerializer;
            this.telemetryMeasureTimeProvider = telemetryMeasureTimeProvider;
            graphQLClient = graphQLHttpClientFactory.Create(new Uri(environmentProvider.VmsApiAddress), productHeaderProvider.ProductName.Trim().Replace(" ", ""),
                productHeaderProvider.ProductVersion.Trim().Replace(" ", ""));
        }

        /// <summary>
        /// Disposes the client created in the constructor.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)graphQLClient)?.Dispose();
        }

        /// <summary>
        /// CallerMemberName fills methodName with the caller's member name, so a call from
        /// CreateVideoSourceAsync is timed under "CreateVideoSourceAsync" without the caller
        /// passing it.
        /// </summary>
        public async Task<GraphQLResponse<T>> SendMutationAsync<T>(VmsApiRequest request,
            CancellationToken cancellationToken,
            [CallerMemberName] string methodName = default)
        {
            return await WithAccessTokenRefreshAsync<T>(request, ct => graphQLClient.SendMutationAsync<T>(request, ct),
                methodName, cancellationToken);
        }
        public async Task<GraphQLResponse<T>> SendQueryAsync<T>(VmsApiRequest request,
            CancellationToken cancellationToken,
            [CallerMemberName] string methodName = default)
        {
            return await WithAccessTokenRefreshAsync<T>(request, ct => graphQLClient.SendQueryAsync<T>(request, ct),
                methodName, cancellationToken);
        }

        /// <summary>
        /// IGraphQLPolicyService supplies a new policy for each call. Any re-execution the policy
        /// performs reruns the whole lambda, so each run reapplies the header and takes its own
        /// timing sample.
        /// </summary>
        private async Task<GraphQLResponse<T>> WithAccessTokenRefreshAsync<T>(VmsApiRequest request, Func<CancellationToken, Task<GraphQLResponse<T>>> sendAsync, string methodName, CancellationToken cancellationToken)
        {
            // Opens a logging context for the whole call, which the using declaration disposes
            // when the method exits.
            using var dummy = Log.CreateDisposableContext((string)null);
            var policy = graphQLPolicyService.CreatePolicy<T>();
            try
            {
                Log.Debug($"Sending GraphQL with return type {typeof(T).Name}.");
                var response = await policy.ExecuteAsync(async ct =>
                {
                    // This step sits inside the lambda rather than before ExecuteAsync, so a token
                    // refreshed between runs is picked up by the next run.
                    AddOrUpdateAuthorizationHeader(request);

                    var telemetryMeasureTime = telemetryMeasureTimeProvider("VmsApi");
                    telemetryMeasureTime.Start(methodName);
                    var response = await sendAsync(ct);
                    telemetryMeasureTime.Stop();
                    // Errors are attached to the timing record of this run only. The final
                    // response's errors are logged again after the policy finishes.
                    if (response.Errors?.Length > 0)
                    {
                        telemetryMeasureTime.AddParameter("Error", jsonSerializer.SerializeObject(response.Errors));
                    }

                    telemetryMeasureTime.Send();
                    return response;
                }, cancellationToken);
                // When Data is null, the log shows the literal text null instead of calling the
                // serializer.
                var responseAsJson = response.Data != null ? jsonSerializer.SerializeObject(response.Data) : "null";
                Log.Debug($"Got response of type {typeof(T).Name}. Response: {responseAsJson}.");
                // GraphQL errors do not throw here. They are logged, tracked and returned, so
                // callers must check Data themselves.
                if (response.Errors?.Length > 0)
                {
                    Log.Warn($"GraphQL error: {jsonSerializer.SerializeObject(response.Errors)}");
                    vmsTelemetryHelper.TrackData<T>(response.Errors);
                }

                return response;
            }
            catch(Exception ex) when(ex.IsNotFatal())
            {
                // The exception is tracked and logged, and then the bare throw rethrows it with
                // its original stack trace.
                vmsTelemetryHelper.TrackData<T>(ex);
                Log.Warn($"Could not send query with return type {typeof(T).Name}, {ex}");
                throw;
            }
        }

        /// <summary>
        /// When no header is available, the request keeps any header it already had, which may have
        /// been set by an earlier run of the same request. A request that never got a header is
        /// sent without Authorization.
        /// </summary>
        private void AddOrUpdateAuthorizationHeader(VmsApiRequest request)
        {
            if (!accessTokenHeaderProvider.TryGetHeader(out var header))
            {
                Log.Debug("No access token header found. No header added or updated.");
                return;
            }

            request.AuthenticationHeader = header;
        }
    }
}
