/*
 * Sends Request objects over HTTP through a retry wrapper and turns status mismatches and
 * HttpRequestException failures into Response values instead of exceptions. Each public method
 * goes through SendRequestAsync, which hands IPollyWrapper a factory that builds a fresh
 * HttpRequestMessage per call. The reply headers are flattened into a dictionary, and any status
 * other than the expected one is mapped by ErrorResponseStatusConverter. The three public methods
 * differ only in what they do with a matching reply: deserialize JSON into T, ignore the body, or
 * return the raw body text. HttpRequestException becomes Cancelled when the caller's token fired
 * and NetworkError otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Extensions;
using NorraRia.Internal.Polly;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Newtonsoft.Json;

namespace NorraRia.Common.Net.Private
{
    internal class ConnectHttpClient : IConnectHttpClient
    {
        /// <summary>
        /// Set as the Content-Type of every request that carries a non-empty payload.
        /// </summary>
        private const string MediaType = "application/json";
        private readonly IJsonSerializer jsonSerializer;
        private readonly IHttpClientWrapper httpClientWrapper;
        private readonly IPollyWrapper pollyWrapper;

        public ConnectHttpClient(IJsonSerializer jsonSerializer, IHttpClientWrapper httpClientWrapper, IPollyWrapper pollyWrapper)
        {
            this.jsonSerializer = jsonSerializer;
            this.httpClientWrapper = httpClientWrapper;
            this.pollyWrapper = pollyWrapper;
        }

        /// <summary>
        /// T is constrained to class, so the default passed for Data in the error responses is
        /// null. When the status matches, the body is read as text and handed to ParseResponse,
        /// where a JSON failure becomes ProtocolError.
        /// </summary>
        public async Task<Response<T>> SendAsync<T>(Request request, HttpStatusCode expectedStatusCode, CancellationToken ct)
            where T : class
        {
            Parameter.RequiresNotNull(request);

            try
            {
                // The response and its content are disposed when the block exits, after the body
                // has been read and parsed.
                using (var response = await SendRequestAsync(request, ct))
                {
                    var headers = GetHeaders(response);
                    // The comparison is exact, so a caller expecting OK that receives 204 gets an
                    // error response even though the request succeeded.
                    if (response.StatusCode != expectedStatusCode)
                    {
                        var message = $"{request.HttpMethod} {request.Uri.AbsolutePath}. " +
                                      $"StatusCode: {response.StatusCode}";
                        Log.Debug(message);

                        // The reason phrase serves as the error text, and the failed reply's
                        // headers are still returned to the caller.
                        return new Response<T>(ErrorResponseStatusConverter.Convert(response.StatusCode), 
                            headers, 
                            response.ReasonPhrase,
                            default);
                    }

                    var content = await response.Content.ReadAsStringAsync();
                    return ParseResponse<T>(content, headers);
                }
            }
            catch (HttpRequestException ex) when (ex.MostInnerException() is TaskCanceledException && ct.IsCancellationRequested)
            {
                // Reached only when the innermost exception is a TaskCanceledException and the
                // caller's token is cancelled. A cancellation without the token set, such as a
                // client timeout, falls to the NetworkError branch instead. No reply exists here,
                // so headers are empty.
                Log.Info($"Task cancelled when sending {request.HttpMethod} request. Uri: {request.Uri}");
                return new Response<T>(ResponseStatus.Cancelled, new Dictionary<string, string>(), ex.Message, default);
            }
            catch (HttpRequestException ex)
            {
                Log.Warn($"Exception occured when sending {request.HttpMethod} request. Uri: {request.Uri}, Error: {ex}");
                return new Response<T>(ResponseStatus.NetworkError, new Dictionary<string, string>(), ex.Message, default);
            }
        }

        /// <summary>
        /// This variant never reads the reply body. A matching status yields Ok with the reply
        /// headers and no error text.
        /// </summary>
        public async Task<Response> SendAsync(Request request, HttpStatusCode expectedStatusCode, CancellationToken ct)
        {
            Parameter.RequiresNotNull(request);

            try
            {
                using var response = await SendRequestAsync(request, ct);
                var headers = GetHeaders(response);
                if (response.StatusCode != expectedStatusCode)
                {
                    var message = $"{request.HttpMethod} {request.Uri.AbsolutePath}. " +
                                  $"StatusCode: {response.StatusCode}";
                    Log.Debug(message);

                    return new Response(ErrorResponseStatusConverter.Convert(response.StatusCode), headers, response.ReasonPhrase);
                }

                return new Response(ResponseStatus.Ok, headers, default);
            }
            catch (HttpRequestException ex) when (ex.MostInnerException() is TaskCanceledException && ct.IsCancellationRequested)
            {
                Log.Info($"Task cancelled when sending {request.HttpMethod} request. Uri: {request.Uri}");
                return new Response(ResponseStatus.Cancelled, new Dictionary<string, string>(), ex.Message);
            }
            catch (HttpRequestException ex)
            {
                Log.Warn($"Exception occured when sending {request.HttpMethod} request. Uri: {request.Uri}, Error: {ex}");
                return new Response(ResponseStatus.NetworkError, new Dictionary<string, string>(), ex.Message);
            }
        }

        /// <summary>
        /// This variant returns the body unparsed, so a malformed JSON body cannot produce
        /// ProtocolError here. The caller receives the text as is.
        /// </summary>
        public async Task<Response<string>> SendNoParseAsync(
            Request request,
            HttpStatusCode expectedStatusCode,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(request);

            try
            {
                using var response = await SendRequestAsync(request, ct);
                var headers = GetHeaders(response);
                if (response.StatusCode != expectedStatusCode)
                {
                    var message = $"{request.HttpMethod} {request.Uri.AbsolutePath}. " + 
                                  $"StatusCode: {response.StatusCode}";
                    Log.Debug(message);
                    
                    return new Response<string>(
                        ErrorResponseStatusConverter.Convert(response.StatusCode),
                        headers,
                        response.ReasonPhrase);
                }
                
                return new Response<string>(await response.Content.ReadAsStringAsync(), headers);
            }
            catch (HttpRequestException ex) when (ex.MostInnerException() is TaskCanceledException && ct.IsCancellationRequested)
            {
                Log.Info($"Task cancelled when sending {request.HttpMethod} request. Uri: {request.Uri}");
                return new Response<string>(ResponseStatus.Cancelled, new Dictionary<string, string>(), ex.Message);
            }
            catch (HttpRequestException ex)
            {
                Log.Warn($"Exception occurred when sending {request.HttpMethod} request. Uri: {request.Uri}, Error: {ex}");
                return new Response<string>(ResponseStatus.NetworkError, new Dictionary<string, string>(), ex.Message);
            }
        }

        /// <summary>
        /// The request Uri goes to the retry wrapper alongside the factory. Retry counts and delays
        /// are whatever IPollyWrapper applies.
        /// </summary>
        private async Task<HttpResponseMessage> SendRequestAsync(Request request, CancellationToken ct)
        {
            return await pollyWrapper.ExecuteWithRetriesAsync(
                HttpClientRequestProvider(request),
                request.Uri,
                ct);
        }

        private Func<CancellationToken, Task<HttpResponseMessage>> HttpClientRequestProvider(Request request)
        {
            // A new HttpRequestMessage is built on every invocation rather than captured once,
            // because HttpClient refuses to send the same message twice. This gives each attempt
            // the wrapper makes its own message.
            return ct => httpClientWrapper.SendAsync(CreateRequestMessage(request), ct);
        }

        private static HttpRequestMessage CreateRequestMessage(Request request)
        {
            var requestMessage = new HttpRequestMessage(request.HttpMethod, request.Uri);
            // A key holding several values in the NameValueCollection arrives as one comma-joined
            // string. Headers.Add validates each name and value and throws on ones it rejects.
            foreach (var key in request.AdditionalHeaders.AllKeys)
            {
                requestMessage.Headers.Add(key, request.AdditionalHeaders[key]);
            }

            // A null or empty payload, including the constructor default "", produces a request
            // with no Content at all.
            if (!string.IsNullOrEmpty(request.Payload))
            {
                requestMessage.Content = new StringContent(request.Payload);
                // StringContent defaults to text/plain, so the header is replaced with
                // application/json, carrying no charset parameter.
                requestMessage.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(MediaType);
            }

            return requestMessage;
        }

        /// <summary>
        /// Only JsonException is caught. It is logged together with the full body and returned as
        /// ProtocolError with the reply headers kept, while other exceptions propagate.
        /// </summary>
        private Response<T> ParseResponse<T>(string content, IDictionary<string, string> headers)
            where T : class
        {
            try
            {
                return new Response<T>(jsonSerializer.DeserializeObject<T>(content), headers);
            }
            catch (JsonException jsonException)
            {
                Log.Warn("Error when parsing JSON. Exception: {0}.\n Content: {1}", jsonException, content);
                return new Response<T>(ResponseStatus.ProtocolError, headers, jsonException.Message, default);
            }
        }

        /// <summary>
        /// Values of a multi-valued header are joined with commas, so values "a" and "b" become
        /// "a,b". Only response.Headers is read, so content headers such as Content-Type are not
        /// included.
        /// </summary>
        private static IDictionary<string, string> GetHeaders(HttpResponseMessage response)
        {
            return response.Headers.ToDictionary(
                l => l.Key,
                k => string.Join(",", k.Value));
        }
    }
}
