/*
 * Paths, query parameter names and query values for event requests; the global events path has no
 * placeholder, while the site path takes the site id as {0}.
 */
namespace NorraRia.Event.Private
{
    internal static class EventApiConstants
    {
        internal const string GetEventsPath = "/events";
        internal const string GetEventsForSitePath = "/sites/{0}/events";

        internal const string SizeQueryParameter = "size";
        internal const string ResourceTypeQueryParameter = "resourceType";
        internal const string NewerQueryParameter = "newer";
        internal const string ReceivedTimestamp = "receivedtimestamp";

        internal const string True = "true";
        internal const string False = "false";

        /// <summary>
        /// Default page size of 1000, used by the time-based request builder overload.
        /// </summary>
        internal const int DefaultSizeParameter = 1000;
    }
}
