/*
 * Sends one GET to check connectivity, attaching an access token header when one is available, and
 * reports the outcome as a Response. It has no retry wrapper and catches nothing, so
 * HttpRequestException or cancellation reach the caller directly.
 */
using Telvonex.Core.Contracts;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net;
using Telvonex.Core.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace NorraRia.Common.Net.Private
{
    internal class OfflineConnectivityPingHttpClient : IOfflineConnectivityPingHttpClient
    {
        private readonly IHttpClientWrapper httpClientWrapper;
        private readonly IAccessTokenHeaderProvider accessTokenHeaderProvider;

        public OfflineConnectivityPingHttpClient(IHttpClientWrapper httpClientWrapper, IAccessTokenHeaderProvider accessTokenHeaderProvider)
        {
            this.httpClientWrapper = httpClientWrapper;
            this.accessTokenHeaderProvider = accessTokenHeaderProvider;
        }

        public async Task<Response> GetAsync(Request request, HttpStatusCode expectedStatusCode, CancellationToken ct)
        {
            // The header is added to the caller's Request object itself and stays there after this
            // call. Because NameValueCollection.Add appends, reusing the same Request repeats the
            // value under that key.
            AppendHeader(request);

            // The Uri and the headers added above, including the token, are copied into the message.
            using var requestMessage = new HttpRequestMessage(HttpMethod.Get, request.Uri);
            foreach (var key in request.AdditionalHeaders.AllKeys)
            {
                // TryAddWithoutValidation sends values without parsing them, so a header the typed
                // collection would reject does not throw here.
                requestMessage.Headers.TryAddWithoutValidation(key, request.AdditionalHeaders[key]);
            }
            
            Log.Trace($"Pinging with GET Uri: {requestMessage.RequestUri}");
            // The message is disposed at the end of the method through the using declaration, and
            // the response is disposed by the block below.
            var response = await httpClientWrapper.SendAsync(requestMessage, ct);

            using (response)
            {
                var headers = GetHeaders(response);
                // A mismatch is mapped through ErrorResponseStatusConverter, as in
                // ConnectHttpClient, but nothing is logged here.
                if (response.StatusCode != expectedStatusCode)
                {
                    return new Response(
                        ErrorResponseStatusConverter.Convert(response.StatusCode),
                        headers,
                        response.ReasonPhrase);
                }

                return new Response(ResponseStatus.Ok, headers, default);
            }
        }
        
        private static IDictionary<string, string> GetHeaders(HttpResponseMessage response)
        {
            return response.Headers.ToDictionary(
                l => l.Key,
                k => string.Join(",", k.Value));
        }

        private void AppendHeader(Request request)
        {
            // The provider returns an optional key/value pair. Without one, the ping goes out with
            // no token header.
            var accessTokenHeader = accessTokenHeaderProvider.TryGetHeader();

            if (accessTokenHeader.HasValue)
            {
                request.AdditionalHeaders.Add(accessTokenHeader.Value.Key, accessTokenHeader.Value.Value);
            }
        }
    }
}
