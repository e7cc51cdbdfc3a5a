/*
 * Pieces for composing HTTP URLs by hand from host, port, path and query parts.
 */
namespace Common.Net
{
    /// <summary>
    ///     Constants used when dealing with URLs.
    /// </summary>
    public static class UrlConstants
    {
        public const string HttpProtocolPrefix = "http://";
        public const char PortSeparator = ':';
        public const char PathSeparator = '/';
        /// <summary>
        /// '?' starts the query, '&amp;' separates pairs, and '=' joins a name to its value, as in
        /// path?a=1&amp;b=2.
        /// </summary>
        public const char ParameterPrefix = '?';
        public const char ParameterSeparator = '&';
        public const char ParameterValueSeparator = '=';
    }
}
