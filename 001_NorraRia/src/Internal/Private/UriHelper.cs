/*
 * Builds absolute URIs for service calls. The service-level overload makes the base address and
 * appends the path, then hands off to the address-level overload, which adds the query.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;

namespace NorraRia.Internal.Private
{
    /// <summary>
    /// A service's base address is IEnvironmentProvider.BaseAddressFormat with the service's name,
    /// in lower case, as {0}.
    /// </summary>
    internal class UriHelper : IUriHelper
    {
        private readonly IEnvironmentProvider environmentProvider;

        public UriHelper(IEnvironmentProvider environmentProvider)
        {
            this.environmentProvider = environmentProvider;
        }

        public Uri BuildEncodedUrl(ConnectService service, string path, NameValueCollection query = null)
        {
            var baseAddress = string.Format(CultureInfo.InvariantCulture, this.environmentProvider.BaseAddressFormat,
                service.ToString().ToLowerInvariant());
            // TrimEnd stops a double slash when the format ends in "/" and the path begins with
            // one.
            return BuildEncodedUrl(baseAddress.TrimEnd('/') + path, query);
        }

        public Uri BuildEncodedUrl(string address, NameValueCollection query)
        {
            if (query == null || query.Count == 0)
            {
                return new Uri(address);
            }

            // Each key and value is escaped, so a value "b c" under key "a" becomes "a=b%20c"; a
            // key added twice yields its values joined by commas, and each comma is escaped as
            // %2C.
            var pairs = query.AllKeys.Select(key => Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(query[key]));
            return new Uri(address + "?" + string.Join("&", pairs));
        }
    }
}
