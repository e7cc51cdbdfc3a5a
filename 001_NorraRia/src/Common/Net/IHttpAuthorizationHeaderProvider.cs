/*
 * Returns an authorization header name and value pair, or null when the provider has none.
 */
using System.Collections.Generic;

namespace NorraRia.Common.Net
{
    public interface IHttpAuthorizationHeaderProvider
    {
        KeyValuePair<string, string>? TryGetHeader();
    }
}
