/*
 * Supplies the HTTP headers for requests to devices: a single User-Agent header, built once from
 * the web user-agent configuration when the single instance is created.
 */
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;
using Telvonex.Vapix.Common.Net;
using Telvonex.Web.Net;

namespace CameraCompanion.Common.Net.Private
{
    [SingleInstance]
    internal class VapixHeaderProvider : IHeaderProvider
    {
        private const string UserAgent = "User-Agent";
        private readonly IReadOnlyDictionary<string, string> headers;

        public VapixHeaderProvider(IWebUserAgentConfiguration webUserAgentConfiguration)
        {
            headers = new Dictionary<string, string>
            {
                {UserAgent, webUserAgentConfiguration.GetUserAgent()}
            };
        }

        public IReadOnlyDictionary<string, string> GetHeaders(string deviceAddress)
        {
            // deviceAddress is ignored, and every device gets the same dictionary instance.
            return headers;
        }
    }
}
