/*
 * Turns an incoming HTTP request into a StreamingRequest. ParseAsync reads only the request head
 * through the injected reader and passes it to Parse. Parse accepts only GET, takes the first path
 * segment as a GUID identifier and, when a query is present, reads an optional position in ticks.
 * Reader failures of the two known kinds and every validation failure come out as
 * StreamingRequestException, so the caller can answer a bad request with one catch. Query parts it
 * doesn't recognise are logged as warnings and otherwise ignored.
 */
namespace CameraCompanion.Media.StreamingSessions.Private {
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;
    using Telvonex.MediaStreaming.DataStreaming;
    using Telvonex.MediaStreaming.Protocols.Http;

    internal class StreamingRequestParser: IStreamingRequestParser {
        /// <summary>
        /// Matched case-sensitively and only at the very start of a query part; everything after it
        /// must be a whole number of ticks.
        /// </summary>
        private const string PositionMarker = "position=";

        private readonly IHttpRequestReader httpRequestReader;


        public StreamingRequestParser(IHttpRequestReader httpRequestReader) {
            this.httpRequestReader = httpRequestReader;
        }

        public async Task<StreamingRequest> ParseAsync(ReadDataAsync readDataAsync, System.Threading.CancellationToken ct) {
            HttpRequest httpRequest;
            try {
                // HttpException and DataStreamingException are wrapped; any other exception from
                // the reader propagates unchanged.
                httpRequest = await this.httpRequestReader.ReadRequestExcludingBodyAsync(readDataAsync, ct);
            } catch (HttpException e) {
                throw new StreamingRequestException("Incorrect HTTP request.", e);
            } catch (DataStreamingException e) {
                throw new StreamingRequestException("End of source stream reached.", e);
            }

            return Parse(httpRequest);
        }

        public StreamingRequest Parse(HttpRequest httpRequest) {
            Parameter.RequiresNotNull(httpRequest, "parameter");

            ThrowIfInvalidHttpMethod(httpRequest);

            Log.Debug("Streaming requested using URI {0}", httpRequest.Uri);

            // A relative request target is resolved against a placeholder host so that Segments
            // and Query can be read, which a relative Uri does not allow.
            var uri = httpRequest.Uri.IsAbsoluteUri ? httpRequest.Uri : new Uri(new Uri("http://localhost"), httpRequest.Uri);

            // Segments[0] is always "/", so the GUID must be the only path segment with no
            // trailing slash: "/0f8fad5b-d9cb-469f-a165-70867728950e" parses, but
            // "/0f8fad5b-d9cb-469f-a165-70867728950e/live" yields "0f8f...950e/" and "/" yields an
            // empty string, and both are rejected.
            var identifierPart = uri.Segments.Length > 1 ? uri.Segments[1] : string.Empty;
            Guid identifier;
            if (!Guid.TryParse(identifierPart, out identifier)) {
                throw new StreamingRequestException("Incorrect identifier: " + identifierPart);
            }

            // Query keeps its leading "?" when present, so an empty string means no query and the
            // request carries no position.
            if (uri.Query.Length == 0) {
                return new StreamingRequest(identifier);
            }

            return ParseWithQuery(uri, identifier);
        }


        private static void ThrowIfInvalidHttpMethod(HttpRequest httpRequest) {
            if (httpRequest.Method != HttpMethod.Get) {
                throw new StreamingRequestException(
                    string.Format(CultureInfo.InvariantCulture, "Invalid HTTP method in request: {0}", httpRequest));
            }
        }

        private static StreamingRequest ParseWithQuery(Uri absoluteUri, Guid identifier) {
            // The leading "?" is dropped and the rest is split on '&' with no URL decoding; empty
            // parts, as from "a&&b", stay in the list.
            var queryParts = absoluteUri.Query.Substring(1).Split('&');

            // Deferred query, evaluated again by Any, First and Except. Only the first match is
            // used: "?position=10&position=20" gives 10 ticks, and the second is neither used nor
            // warned about.
            var positionParts = queryParts.Where(part => part.IndexOf(PositionMarker, StringComparison.Ordinal) == 0);

            TimeSpan? position = null;
            if (positionParts.Any()) {
                position = GetPosition(positionParts.First());
            }

            WarnAboutUnrecognizedQueryParts(queryParts, positionParts);

            return new StreamingRequest(identifier, position);
        }

        private static TimeSpan GetPosition(string positionPart) {
            var positionValue = positionPart.Substring(PositionMarker.Length);

            long ticks;
            // A value of 10000000 gives one second; an empty value as in "position=" or a
            // non-numeric one throws.
            if (long.TryParse(positionValue, out ticks)) {
                return TimeSpan.FromTicks(ticks);
            }
            throw new StreamingRequestException(
                string.Format(CultureInfo.InvariantCulture, "Invalid position: {0}", positionValue));
        }

        private static void WarnAboutUnrecognizedQueryParts(
            System.Collections.Generic.IEnumerable<string> queryParts, System.Collections.Generic.IEnumerable<string> positionParts) {
            // Except is a set difference, so a repeated unknown part is logged once.
            foreach (var queryPart in queryParts.Except(positionParts)) {
                Log.Warn("Unrecognized query part: {0}", queryPart);
            }
        }
    }
}
