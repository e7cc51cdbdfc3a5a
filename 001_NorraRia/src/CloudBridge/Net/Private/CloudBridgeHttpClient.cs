/*
 * Sends Cloud Bridge requests through the shared connect HTTP client after attaching a basic
 * authentication header. Each of the three send methods first calls AppendHeader on the request
 * and then delegates to the matching inner method. Parsing, status checking and errors are left to
 * the inner client.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Common;
using NorraRia.Common.Net;

namespace NorraRia.CloudBridge.Net.Private
{
  internal class CloudBridgeHttpClient : ICloudBridgeHttpClient
  {
    private readonly IConnectHttpClient connectHttpClient;
    private readonly IBasicAuthenticationHeaderProvider basicAuthenticationHeaderProvider;

    public CloudBridgeHttpClient(IConnectHttpClient connectHttpClient, IBasicAuthenticationHeaderProvider basicAuthenticationHeaderProvider)
    {
      this.connectHttpClient = connectHttpClient;
      this.basicAuthenticationHeaderProvider = basicAuthenticationHeaderProvider;
    }

    public async Task<Response<T>> SendAsync<T>(Request request, HttpStatusCode expectedHttpStatusCode, CancellationToken ct) where T : class
    {
      AppendHeader(request);
      return await connectHttpClient.SendAsync<T>(request, expectedHttpStatusCode, ct);
    }

    public async Task<Response> SendAsync(Request request, HttpStatusCode expectedStatusCode, CancellationToken ct)
    {
      AppendHeader(request);
      return await connectHttpClient.SendAsync(request, expectedStatusCode, ct);
    }

    public async Task<Response<string>> SendNoParseAsync(Request request, HttpStatusCode expectedHttpStatusCode, CancellationToken ct)
    {
      AppendHeader(request);
      return await connectHttpClient.SendNoParseAsync(request, expectedHttpStatusCode, ct);
    }

    /// <summary>
    /// Changes the caller's Request in place, and adds nothing when the provider returns null.
    /// Unlike the authorized client, it does not check for an existing key, so sending the same
    /// Request twice calls Add again with the same header name.
    /// </summary>
    private void AppendHeader(Request request)
    {
      var header = basicAuthenticationHeaderProvider.TryGetHeader();
      if (header != null)
      {
        request.AdditionalHeaders.Add(header.Value.Key, header.Value.Value);
      }
    }
  }
}
