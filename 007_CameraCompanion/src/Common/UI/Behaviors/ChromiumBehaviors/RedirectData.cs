/*
 * Holds an immutable snapshot of a redirected resource request, with its URL, response headers and
 * status code. It also provides a formatter that hides the values of chosen headers.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
namespace CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors;

public class RedirectData
{
    public string RequestUrl { get; }
    public NameValueCollection ResponseHeaders { get; }

    public int ResponseStatusCode { get; }

    public RedirectData(string requestUrl, NameValueCollection responseHeadersHeaders, int responseStatusCode)
    {
        RequestUrl = requestUrl;
        ResponseHeaders = responseHeadersHeaders;
        ResponseStatusCode = responseStatusCode;
    }

    /// <summary>
    /// Header names are matched without regard to case because both sides are upper-cased
    /// invariantly. For example, the filter key "set-cookie" turns a header named Set-Cookie into
    /// {"Set-Cookie": "********"}, while other headers keep their values.
    /// </summary>
    public string ToObfuscatedString(string[] filterKeys)
    {
        var upperFilterKeys = filterKeys.Select(k => k.ToUpperInvariant()).ToArray();
        var headers = string.Join(", ", ResponseHeaders.Cast<string>().Select(
            key => string.Format(
                CultureInfo.InvariantCulture,
                "{{\"{0}\": \"{1}\"}}",
                key,
                upperFilterKeys.Contains(key.ToUpperInvariant()) ? new string('*', 8) : ResponseHeaders[key])));
        return string.Format("RequestUrl: {0}. ResponseStatusCode: {1}. ResponseHeaders: [{2}]",
            RequestUrl, ResponseStatusCode, headers);
    }

}
