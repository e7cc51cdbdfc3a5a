using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Internal.Polly
{
    /// <summary>
    /// Sends through a retry policy; the action builds a new request message on each attempt.
    /// </summary>
    internal interface IPollyWrapper
    {
        Task<HttpResponseMessage> ExecuteWithRetriesAsync(Func<CancellationToken, Task<HttpResponseMessage>> action, Uri uri, CancellationToken ct);
    }
}
