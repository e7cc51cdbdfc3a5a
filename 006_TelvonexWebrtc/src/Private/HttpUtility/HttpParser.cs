/*
 * Reads the header block of a raw HTTP request and names status codes in text.
 * TryGetPreambleLength reports how many leading bytes of a buffer form the header block, up to and
 * including the blank line that ends it. TryReadRequestHeaders takes such a block as text and
 * collects its name and value pairs. ToDescription turns a status code into its reason phrase.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Telvonex.Webrtc.Private.HttpUtility
{
    internal static class HttpParser
    {
        public static bool TryReadRequestHeaders(string preambleText, out WebHeaderCollection headers)
        {
            // A new collection is assigned before parsing, so the out value is never null, even
            // when the method returns false.
            headers = new WebHeaderCollection();
            // The first line is skipped because it is the request line, not a header, and empty
            // entries drop the trailing blank line. For example, "GET / HTTP/1.1\r\nHost:
            // a:80\r\n\r\n" leaves only "Host: a:80".
            var headerLines = preambleText
                .Split(new[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries)
                .Skip(1);

            foreach (var headerLine in headerLines)
            {
                // Splitting on the first colon only keeps later colons in the value, so "Host:
                // a:80" gives the key "Host" and, after trimming, the value "a:80"; the key itself
                // is not trimmed.
                var keyValue = headerLine.Split(new[] { ':' }, 2);
                var key = keyValue.ElementAtOrDefault(0);
                var value = keyValue.ElementAtOrDefault(1)?.Trim();                
                // A line without a colon has no second part, so that line is skipped and the rest
                // of the block is still read.
                if (key == null || value == null) continue;

                headers.Add(key, value);
            }
            // True means at least one header was read; a block holding only the request line gives
            // false.
            return headers.Count > 0;
        }

        public static bool TryGetPreambleLength(List<byte> data, out int preambleLength)
        {
            preambleLength = 0;
            // A buffer of fewer than four bytes cannot hold the CR LF CR LF terminator.
            if (data.Count < 4) return false;

            // Starting at index 3 lets the check look back three bytes without going below zero,
            // and the scan stops at the first terminator it finds.
            for (int i = 3; i < data.Count; i++)
            {
                if (data[i - 3] == '\r'
                    && data[i - 2] == '\n'
                    && data[i - 1] == '\r'
                    && data[i - 0] == '\n')
                {
                    // The length includes the terminator. For the bytes A CR LF CR LF the match
                    // ends at i = 4, so the length is 5 and any body starts at index 5.
                    preambleLength = i + 1;
                    return true;
                }
            }

            return false;
        }

        public static string ToDescription(this HttpStatusCode httpStatusCode)
        {
            // Enum members that share a value with a listed name reach the same case, so
            // MultipleChoices, which equals Ambiguous, yields "Ambiguous".
            switch (httpStatusCode)
            {
                case HttpStatusCode.Accepted:
                    return "Accepted";
                case HttpStatusCode.Ambiguous:
                    return "Ambiguous";
                case HttpStatusCode.BadGateway:
                    return "Bad Gateway";
                case HttpStatusCode.BadRequest:
                    return "Bad Request";
                case HttpStatusCode.Conflict:
                    return "Conflict";
                case HttpStatusCode.Continue:
                    return "Continue";
                case HttpStatusCode.Created:
                    return "Created";
                case HttpStatusCode.ExpectationFailed:
                    return "Expectation Failed";
                case HttpStatusCode.Forbidden:
                    return "Forbidden";
                case HttpStatusCode.Found:
                    return "Found";
                case HttpStatusCode.GatewayTimeout:
                    return "Gateway Timeout";
                case HttpStatusCode.Gone:
                    return "Gone";
                case HttpStatusCode.HttpVersionNotSupported:
                    return "Http Version Not Supported";
                case HttpStatusCode.InternalServerError:
                    return "Internal Server Error";
                case HttpStatusCode.LengthRequired:
                    return "Length Required";
                case HttpStatusCode.MethodNotAllowed:
                    return "Method Not Allowed";
                case HttpStatusCode.Moved:
                    return "Moved";
                case HttpStatusCode.NoContent:
                    return "No Content";
                case HttpStatusCode.NonAuthoritativeInformation:
                    return "Non Authoritative Information";
                case HttpStatusCode.NotAcceptable:
                    return "Not Acceptable";
                case HttpStatusCode.NotFound:
                    return "Not Found";
                case HttpStatusCode.NotImplemented:
                    return "Not Implemented";
                case HttpStatusCode.NotModified:
                    return "Not Modified";
                case HttpStatusCode.OK:
                    return "OK";
                case HttpStatusCode.PartialContent:
                    return "Partial Content";
                case HttpStatusCode.PaymentRequired:
                    return "Payment Required";
                case HttpStatusCode.PreconditionFailed:
                    return "Precondition Failed";
                case HttpStatusCode.ProxyAuthenticationRequired:
                    return "Proxy Authentication Required";
                case HttpStatusCode.RedirectKeepVerb:
                    return "Redirect Keep Verb";
                case HttpStatusCode.RedirectMethod:
                    return "Redirect Method";
                case HttpStatusCode.RequestedRangeNotSatisfiable:
                    return "Requested Range Not Satisfiable";
                case HttpStatusCode.RequestEntityTooLarge:
                    // This phrase differs from the enum member's name.
                    return "Payload Too Large";
                case HttpStatusCode.RequestTimeout:
                    return "Request Timeout";
                case HttpStatusCode.RequestUriTooLong:
                    return "Request Uri Too Long";
                case HttpStatusCode.ResetContent:
                    return "Reset Content";
                case HttpStatusCode.ServiceUnavailable:
                    return "Service Unavailable";
                case HttpStatusCode.SwitchingProtocols:
                    return "Switching Protocols";
                case HttpStatusCode.Unauthorized:
                    return "Unauthorized";
                case HttpStatusCode.UnsupportedMediaType:
                    return "Unsupported Media Type";
                case HttpStatusCode.UpgradeRequired:
                    return "Upgrade Required";
                case HttpStatusCode.UseProxy:
                    return "Use Proxy";
                default:
                    // Any code not listed here, for example (HttpStatusCode)418, throws rather
                    // than falling back to the number.
                    throw new System.ArgumentOutOfRangeException(nameof(httpStatusCode), httpStatusCode, null);
            }
        }

    }
}
