/*
 * Holds shared retry settings: which HTTP status codes count as transient, the back-off waits
 * between attempts, and the exception types listed as not retriable.
 */
namespace CameraCompanion.Wrappers.RequestPolicy.Private
{
    using Telvonex.Firmware;
    using System;
    using System.Collections.Immutable;
    using System.Net;
    using System.Net.Http;

    internal static class RetryConstants
    {
        /// <summary>
        /// Four 5xx codes: 500, 502, 503 and 504.
        /// </summary>
        public static readonly IImmutableList<HttpStatusCode> TransientHttpErrorCodes = new[]
        {
            HttpStatusCode.InternalServerError,
            HttpStatusCode.BadGateway,
            HttpStatusCode.ServiceUnavailable,
            HttpStatusCode.GatewayTimeout
        }.ToImmutableList();

        /// <summary>
        /// Six waits adding up to 31 seconds (1+2+3+5+10+10), with the last two both at 10 seconds.
        /// </summary>
        public static readonly IImmutableList<TimeSpan> RetryDefaultBackOffDurations = new[]
        {
            TimeSpan.FromSeconds(1),
            TimeSpan.FromSeconds(2),
            TimeSpan.FromSeconds(3),
            TimeSpan.FromSeconds(5),
            TimeSpan.FromSeconds(10),
            TimeSpan.FromSeconds(10)
        }.ToImmutableList();

        public static readonly IImmutableList<Type> NonRetriableExceptions = new[]
        {
            typeof(UnknownDeviceException),
            typeof(UnknownUserException),
        }.ToImmutableList();
    }
}
