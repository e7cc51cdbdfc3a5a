/*
 * Wraps an HTTP GET that returns the raw response message and can be cancelled by token.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Net
{
    public interface IHttpClientWrapper
    {
        Task<HttpResponseMessage> GetAsync(Uri requestUri, CancellationToken ct);
    }
}
