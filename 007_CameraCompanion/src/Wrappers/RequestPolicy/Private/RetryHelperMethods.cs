namespace CameraCompanion.Wrappers.RequestPolicy.Private
{
    using System;
    using System.Linq;

    /// <summary>
    /// What the request policies ask of a failed request: whether retrying it can help, and how its
    /// address is written into telemetry.
    /// </summary>
    internal static class RetryHelperMethods
    {
        /// <summary>
        /// True when the exception, or one it wraps, is of a type listed in
        /// <see cref="RetryConstants.NonRetriableExceptions"/>.
        /// </summary>
        public static bool IsNonRetriableException(Exception exception)
        {
            for (var current = exception; current != null; current = current.InnerException)
            {
                if (RetryConstants.NonRetriableExceptions.Any(type => type.IsInstanceOfType(current)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The request's path, without the device's host, and with its query when asked for.
        /// </summary>
        public static string ToTrackFormattedString(Uri uri, bool includeQuery)
        {
            if (!uri.IsAbsoluteUri)
            {
                return uri.OriginalString;
            }

            return includeQuery ? uri.PathAndQuery : uri.AbsolutePath;
        }
    }
}
