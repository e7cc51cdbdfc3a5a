/*
 * One stateless method wraps an HTTP call in a Polly retry policy and returns whatever the last
 * attempt produced.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using global::Polly;
using Telvonex.Core.Logging;

namespace NorraRia.Internal.Polly.Private
{
    /// <summary>
    /// Retries a network failure or a server error (5xx, 408) twice, after 1 and 2 seconds; the
    /// last outcome goes back to the caller.
    /// </summary>
    internal class PollyWrapper : IPollyWrapper
    {
        private static readonly TimeSpan[] BackOffDurations = { TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2) };

        public Task<HttpResponseMessage> ExecuteWithRetriesAsync(Func<CancellationToken, Task<HttpResponseMessage>> action, Uri uri, CancellationToken ct)
        {
            return Policy
                .Handle<HttpRequestException>(_ => !ct.IsCancellationRequested)
                .OrResult<HttpResponseMessage>(r => (int)r.StatusCode >= 500 || r.StatusCode == HttpStatusCode.RequestTimeout)
                .WaitAndRetryAsync(BackOffDurations, (outcome, delay, attempt, _) =>
                {
                    Log.Info($"Retry {attempt} of {uri.AbsolutePath} after {delay.TotalSeconds} s: {outcome.Exception?.Message ?? outcome.Result.StatusCode.ToString()}");
                    // Each failed response is disposed before the next attempt, because the caller
                    // only ever receives the final one; when the third attempt also gets a 503,
                    // that response comes back undisposed.
                    outcome.Result?.Dispose();
                })
                .ExecuteAsync(action, ct);
        }
    }
}
