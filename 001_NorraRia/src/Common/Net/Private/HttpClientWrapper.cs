/*
 * Holds one HttpClient, marked SingleInstance, and turns send failures into HttpRequestException
 * after logging them, keeping the original as the inner exception.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace NorraRia.Common.Net.Private
{
  [SingleInstance]
  internal class HttpClientWrapper : IHttpClientWrapper
  {
    private const int HttpTimeout = 30;
    private readonly HttpClient httpClient;

    public HttpClientWrapper(HttpClient httpClient = null)
    {
      // When no client is injected, it builds one that does not follow redirects and times out
      // after 30 seconds.
      this.httpClient = httpClient ?? new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(HttpTimeout) };
    }

    public async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
      try
      {
        return await httpClient.SendAsync(request, cancellationToken);
      }
      catch (NotSupportedException e)
      {
        Log.Warn($"Unable to send request to {request.RequestUri}.\n Exception: {e}");
        throw new HttpRequestException(e.Message, e);
      }
      catch (TaskCanceledException e) when (!cancellationToken.IsCancellationRequested)
      {
        // A TaskCanceledException while the caller's token is not cancelled comes from elsewhere,
        // such as the HttpClient timeout. When the caller did cancel, this clause is skipped and
        // the general clause below decides.
        Log.Warn($"Unable to send request to {request.RequestUri}.\n Exception: {e}");
        throw new HttpRequestException(e.Message, e);
      }
      catch (Exception e) when (e.IsNotFatal())
      {
        // Exceptions for which IsNotFatal is false are not caught and propagate unchanged.
        Log.Warn($"Unable to send request to {request.RequestUri}.\n Exception: {e}");
        throw new HttpRequestException(e.Message, e);
      }
    }
  }
}
