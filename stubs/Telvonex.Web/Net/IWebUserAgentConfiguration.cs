// Stand-in for the maker's Telvonex.Web library: the user agent configuration that web clients
// send with their requests.
namespace Telvonex.Web.Net
{
    /// <summary>
    /// Gives the User-Agent header value for web requests.
    /// </summary>
    public interface IWebUserAgentConfiguration
    {
        string GetUserAgent();
    }
}
