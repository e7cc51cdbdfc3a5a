/*
 * Runs a background loop that waits on the cloud bridge long poll. Each time a poll succeeds, it
 * asks the OpenID Connect refresh service to refresh the access token. A failed poll is logged and
 * followed by a 5-second wait, so a failing endpoint is not polled in a tight loop. The loop ends
 * once the token passed to StartAsync is cancelled.
 */
namespace NorraRia.CloudBridge.Configuration.Private {

    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using NorraRia.Common.Delay;
    using NorraRia.Common.Net;
    using Telvonex.Core.Logging;

    internal class AccessTokenRefresher : IAccessTokenRefresher
    {
        private const int NumberOfSecondsToWaitBetweenErrors = 5;

        private readonly IOpenIdConnectRefreshService openIdConnectRefreshService;
        private readonly ICloudBridgeLongPollingClient cloudBridgeLongPollingClient;
        private readonly IDelayService delayService;

        public AccessTokenRefresher(IOpenIdConnectRefreshService openIdConnectRefreshService, ICloudBridgeLongPollingClient cloudBridgeLongPollingClient, IDelayService delayService) {
            this.openIdConnectRefreshService = openIdConnectRefreshService;
            this.cloudBridgeLongPollingClient = cloudBridgeLongPollingClient;
            this.delayService = delayService;
        }

        public Task StartAsync(CancellationToken ct) {
            return Task.Run(async () => {
                while (!ct.IsCancellationRequested) {
                    try {
                        // An OperationCanceledException is swallowed here, and the while condition
                        // then sees the cancelled token and ends the loop. Any other exception
                        // leaves the loop and faults the returned task.
                        await PollAsync(ct);
                    } catch (OperationCanceledException) {
                        Log.Info("Access token refresher is canceled.");
                    }
                }
            }, ct);
        }

        private async Task PollAsync(CancellationToken ct) {
            Log.Info("Calling polling client.");
            bool result = await this.cloudBridgeLongPollingClient.PollAsync(ct);
            Log.Info($"Polling client returned {result}.");
            // A cancelled poll can still report true, as LongPollingHttpClient does. This check
            // must therefore come before the result is used, or cancellation would trigger a token
            // refresh.
            if (ct.IsCancellationRequested) {
                Log.Info("Access token refresher is cancelled.");
                return;
            }

            if (result) {
                Log.Info("Refreshing access token.");
                await openIdConnectRefreshService.RefreshAsync();
            } else {
                Log.Error("Error in access token polling.");
                await delayService.WaitAsync(TimeSpan.FromSeconds(NumberOfSecondsToWaitBetweenErrors), ct);
            }
        }
    }
}
