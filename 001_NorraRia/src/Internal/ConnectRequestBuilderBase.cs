using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;

namespace NorraRia.Internal
{
    /// <summary>
    /// Base of the request builders of one service: each argument is escaped as one path segment
    /// before it is put into the path format.
    /// </summary>
    internal abstract class ConnectRequestBuilderBase
    {
        private readonly IUriHelper uriHelper;
        private readonly ConnectService service;

        protected ConnectRequestBuilderBase(IUriHelper uriHelper, ConnectService service)
        {
            this.uriHelper = uriHelper;
            this.service = service;
        }

        protected Uri BuildEncodedUri(string pathFormat, params string[] args)
        {
            return BuildEncodedUri(pathFormat, null, args);
        }

        protected Uri BuildEncodedUri(string pathFormat, NameValueCollection query, params string[] args)
        {
            var path = string.Format(CultureInfo.InvariantCulture, pathFormat, args.Select(Uri.EscapeDataString).ToArray<object>());
            return this.uriHelper.BuildEncodedUrl(this.service, path, query);
        }
    }
}
