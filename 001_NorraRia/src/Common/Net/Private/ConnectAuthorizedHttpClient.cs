/*
 * Sends requests with an access token header, and on an Unauthorized reply refreshes the token
 * once and resends. All three send methods go through WithAccessTokenRefreshAsync, which wraps the
 * real send in a Polly retry policy. The header is set again on every attempt, so the retry
 * carries the refreshed token. When the refresh fails, the failed response is kept in the Polly
 * context and the retry returns it without sending again.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Polly;
using Polly.Retry;

namespace NorraRia.Common.Net.Private
{
  internal class ConnectAuthorizedHttpClient : IConnectAuthorizedHttpClient
  {
    private readonly IConnectHttpClient connectHttpClient;
    private readonly IAccessTokenHeaderProvider accessTokenHeaderProvider;
    private readonly IOpenIdConnectRefreshService openIdConnectRefreshService;
    /// <summary>
    /// Context key under which a failed refresh leaves the original Unauthorized response.
    /// </summary>
    private const string ResultKey = "Result";

    public ConnectAuthorizedHttpClient(IConnectHttpClient connectHttpClient, IAccessTokenHeaderProvider accessTokenHeaderProvider, IOpenIdConnectRefreshService openIdConnectRefreshService)
    {
      this.connectHttpClient = connectHttpClient;
      this.accessTokenHeaderProvider = accessTokenHeaderProvider;
      this.openIdConnectRefreshService = openIdConnectRefreshService;
    }

    public async Task<Response<T>> SendAsync<T>(Request request, HttpStatusCode expectedHttpStatusCode, CancellationToken ct) where T : class
    {
      return await WithAccessTokenRefreshAsync(request, () => connectHttpClient.SendAsync<T>(request, expectedHttpStatusCode, ct));
    }

    public async Task<Response> SendAsync(Request request, HttpStatusCode expectedHttpStatusCode, CancellationToken ct)
    {
      return await WithAccessTokenRefreshAsync(request, () => connectHttpClient.SendAsync(request, expectedHttpStatusCode, ct));
    }

    public async Task<Response<string>> SendNoParseAsync(Request request, HttpStatusCode expectedHttpStatusCode, CancellationToken ct)
    {
      return await WithAccessTokenRefreshAsync(request, () => connectHttpClient.SendNoParseAsync(request, expectedHttpStatusCode, ct));
    }

    private async Task<T> WithAccessTokenRefreshAsync<T>(Request request, Func<Task<T>> sendAsync) where T : Response
    {
      // Only an Unauthorized result triggers the single retry, and other statuses and exceptions
      // pass straight through. The onRetry delegate runs before the second attempt.
      var refreshAndRetryPolicy = Policy
        .HandleResult<T>(r => r.Status == ResponseStatus.Unauthorized)
        .RetryAsync(1,
          async (r, i, c) =>
          {
            Log.Info($"Refreshing access token.");
            if (await openIdConnectRefreshService.RefreshAsync())
            {
              return;
            }

            Log.Info($"Could not refresh access token.");
            // Storing the response makes the second attempt return it at once. A failed refresh
            // therefore costs no extra request, and the caller still sees Unauthorized.
            c.Add(ResultKey, r.Result);
          });

      // The policy itself gets CancellationToken.None, and the caller's token reaches only the
      // inner send, through the captured lambda.
      var response = await refreshAndRetryPolicy.ExecuteAsync(
        async (c, ct) =>
        {
          if (c.TryGetValue(ResultKey, out var result) && result is T t)
          {
            return t;
          }

          AddOrUpdateAuthorizationHeader(request);
          return await sendAsync();
        },
        new Context(),
        CancellationToken.None
      );

      return response;
    }

    private void AddOrUpdateAuthorizationHeader(Request request)
    {
      var header = accessTokenHeaderProvider.TryGetHeader();
      if (header == null)
      {
        Log.Debug("No access token found. No header added or updated.");
        return;
      }

      // Takes a null from the indexer to mean the key is missing. On the retry the key already
      // exists, so the old token is overwritten rather than added a second time.
      if (request.AdditionalHeaders[header.Value.Key] == null)
      {
        request.AdditionalHeaders.Add(header.Value.Key, header.Value.Value);
      }
      else
      {
        Log.Debug("Updating Authorization header with new access token.");
        request.AdditionalHeaders[header.Value.Key] = header.Value.Value;
      }
    }
  }
}
