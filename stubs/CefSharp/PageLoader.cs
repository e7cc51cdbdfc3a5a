// Stand-in for the browser's loading of an address, which the browser control runs when its address
// is set: each address of the chain is requested over HTTP without following redirects, and the
// request handler is told of it as the browser tells it (before browsing, the resource's request
// handler, each redirect with its response, the completed or failed load). Pages are not rendered,
// and what they would load besides is not requested. Public, as the WPF control does not run
// everywhere its handlers do.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace CefSharp
{
    public static class PageLoader
    {
        private const int MaxRedirects = 20;
        private static readonly HttpClient Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(30) };
        private static readonly IFrame MainFrame = new Frame();

        /// <summary>Loads the address and its redirects; the last response's status, 0 when none came.</summary>
        public static async Task<int> LoadAsync(IWebBrowser browser, IRequestHandler requestHandler, string url)
        {
            for (var redirects = 0; redirects <= MaxRedirects; redirects++)
            {
                var request = new Request(url);
                if (requestHandler?.OnBeforeBrowse(browser, null, MainFrame, request, false, redirects > 0) == true)
                {
                    return 0;
                }

                var disableDefaultHandling = false;
                var resourceHandler = requestHandler?.GetResourceRequestHandler(browser, null, MainFrame, request, true, false, null, ref disableDefaultHandling);
                resourceHandler?.OnBeforeResourceLoad(browser, null, MainFrame, request, new RequestCallback());
                Response response;
                try
                {
                    using var message = await Http.GetAsync(url);
                    response = new Response((int)message.StatusCode, message.Headers.Concat(message.Content.Headers), (await message.Content.ReadAsByteArrayAsync()).Length);
                }
                catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
                {
                    resourceHandler?.OnResourceLoadComplete(browser, null, MainFrame, request, new Response(0, new Dictionary<string, IEnumerable<string>>(), 0), UrlRequestStatus.Failed, 0);
                    return 0;
                }

                var location = response.Headers["location"];
                if (response.StatusCode >= 300 && response.StatusCode < 400 && location != null)
                {
                    var newUrl = new Uri(new Uri(url), location).AbsoluteUri;
                    resourceHandler?.OnResourceRedirect(browser, null, MainFrame, request, response, ref newUrl);
                    url = newUrl;
                    continue;
                }

                resourceHandler?.OnResourceLoadComplete(browser, null, MainFrame, request, response, UrlRequestStatus.Success, response.Length);
                return response.StatusCode;
            }

            return 0;
        }

        private sealed class Frame : IFrame
        {
            public bool IsMain => true;
        }

        private sealed class Request : IRequest
        {
            public Request(string url) => Url = url;

            public string Url { get; }

            public TransitionType TransitionType => TransitionType.Explicit;

            public ResourceType ResourceType => ResourceType.MainFrame;
        }

        private sealed class Response : IResponse
        {
            public Response(int statusCode, IEnumerable<KeyValuePair<string, IEnumerable<string>>> headers, long length)
            {
                StatusCode = statusCode;
                Length = length;
                foreach (var header in headers)
                {
                    Headers.Add(header.Key, string.Join(", ", header.Value));
                }
            }

            public NameValueCollection Headers { get; } = new NameValueCollection();

            public int StatusCode { get; }

            public long Length { get; }
        }

        private sealed class RequestCallback : IRequestCallback
        {
            public bool IsDisposed { get; private set; }

            public void Dispose() => IsDisposed = true;
        }
    }
}
