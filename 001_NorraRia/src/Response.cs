/*
 * Wraps the outcome of a service call: a status, a case-insensitive copy of the response headers,
 * error text and, in the generic form, a typed payload. Error state comes from the status alone,
 * and the headers are kept only for looking up a correlation ID.
 */
using System;
using System.Collections.Generic;
using NorraRia.Common.Net;

namespace NorraRia
{
    /// <remarks>
    /// Class representing a response returned from a method call.
    /// </remarks>
    /// <example>
    /// If <see cref="HasError"/> is true, then <see cref="ErrorInfo"/> may
    /// be used to get more information about the error.
    /// </example>
    public class Response
    {
        private readonly IDictionary<string, string> headers;

        public Response(ResponseStatus status, IDictionary<string, string> headers, string errorInfo = null)
        {
            // Copying with OrdinalIgnoreCase makes lookups ignore case, so "x-correlation-id"
            // matches. A null headers argument makes the Dictionary constructor throw.
            this.headers = new Dictionary<string, string>(headers, StringComparer.OrdinalIgnoreCase);
            HasError = status != ResponseStatus.Ok;
            Status = status;
            ErrorInfo = errorInfo ?? string.Empty;
        }

        public bool HasError { get; }

        public ResponseStatus Status { get; }

        public string ErrorInfo { get; }

        public bool TryGetCorrelationId(out string correlationId)
        {
            const string correlationIdKey = "X-Telvonex-Correlation-Id";
            const string altCorrelationIdKey = "X-Correlation-Id";

            // The first key wins when both headers are present; the second is tried only if the
            // first is absent.
            return headers.TryGetValue(correlationIdKey, out correlationId)
                   || headers.TryGetValue(altCorrelationIdKey, out correlationId);
        }
    }

    public class Response<T> : Response
        where T : class
    {
        public Response(ResponseStatus status, IDictionary<string, string> headers, string errorInfo = null,
            T data = null)
            : base(status, headers, errorInfo)
        {
            Data = data;
        }

        /// <summary>
        /// This form always means success, so HasError is false and ErrorInfo is empty.
        /// </summary>
        public Response(T data, IDictionary<string, string> headers) : base(ResponseStatus.Ok, headers, string.Empty)
        {
            Data = data;
        }

        public T Data { get; }
    }
}
