/*
 * Describes one HTTP call: target Uri, method, optional body and extra headers, with all
 * properties read-only. A null header collection becomes an empty one, so readers enumerate it
 * without a null check, but the collection itself stays mutable.
 */
using System;
using System.Collections.Specialized;
using System.Net.Http;
using Telvonex.Core.Contracts;

namespace NorraRia.Common
{
    internal class Request
    {
        public Request(Uri uri, HttpMethod httpMethod, string payload = "", NameValueCollection additionalHeaders = null)
        {
            Parameter.RequiresNotNull(uri);

            Uri = uri;
            HttpMethod = httpMethod;
            Payload = payload;
            AdditionalHeaders = additionalHeaders ?? new NameValueCollection();
        }

        public Uri Uri { get; }

        public HttpMethod HttpMethod { get; }

        public string Payload { get; }

        public NameValueCollection AdditionalHeaders { get; }
    }
}
