/*
 * Fluent helpers that add the fields of one request attempt to a TrackData. Each returns the
 * TrackData so calls chain. The helpers that take an object return the TrackData unchanged when
 * given null, so optional details can be chained without checks.
 */
namespace CameraCompanion.Wrappers.RequestPolicy.Private
{
    using System;
    using System.Globalization;
    using System.Net.Http;
    using global::Common.Telemetry;

    /// <summary>
    /// The telemetry fields of a retried request, chained onto a TrackData.
    /// </summary>
    internal static class RequestTrackDataExtensions
    {
        /// <summary>
        /// Field names as they appear in telemetry; some come from nameof, others are spelled with
        /// spaces.
        /// </summary>
        private const string RequestId = nameof(RequestId);
        private const string Endpoint = nameof(Endpoint);
        private const string ExceptionType = "Exception type";
        private const string StatusCode = "Status code";
        private const string Attempt = nameof(Attempt);
        private const string IsVapixCall = "Is Vapix call";

        public static TrackData AddRequestId(this TrackData trackData, Guid requestId)
        {
            return trackData.Add(RequestId, requestId.ToString());
        }

        public static TrackData AddEndpoint(this TrackData trackData, Uri uri)
        {
            return uri == null ? trackData : trackData.Add(Endpoint, RetryHelperMethods.ToTrackFormattedString(uri, false));
        }

        public static TrackData AddException(this TrackData trackData, Exception exception)
        {
            // Records only the innermost exception's type name, e.g. a wrapper around a
            // TimeoutException records "TimeoutException".
            return exception == null ? trackData : trackData.Add(ExceptionType, exception.GetBaseException().GetType().Name);
        }

        public static TrackData AddResponse(this TrackData trackData, HttpResponseMessage response)
        {
            // Stores the numeric code as invariant text, e.g. NotFound becomes "404".
            return response == null ? trackData : trackData.Add(StatusCode, ((int)response.StatusCode).ToString(CultureInfo.InvariantCulture));
        }

        public static TrackData AddAttempt(this TrackData trackData, int attempt)
        {
            return trackData.Add(Attempt, attempt);
        }

        public static TrackData AddIsVapixCall(this TrackData trackData, bool isVapixCall)
        {
            return trackData.Add(IsVapixCall, isVapixCall);
        }
    }
}
