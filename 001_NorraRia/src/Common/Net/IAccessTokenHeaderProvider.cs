/*
 * Adds a try-pattern that yields the access token as a typed authentication header value.
 */
using System.Net.Http.Headers;

namespace NorraRia.Common.Net
{
    public interface IAccessTokenHeaderProvider : IHttpAuthorizationHeaderProvider
    {
        bool TryGetHeader(out AuthenticationHeaderValue authenticationHeaderValue);
    }
}
