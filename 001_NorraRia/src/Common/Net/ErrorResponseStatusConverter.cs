/*
 * Maps an HTTP status that differs from the one a caller expected onto the library's own
 * ResponseStatus, so callers branch on a small fixed set of outcomes rather than raw codes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;

namespace NorraRia.Common.Net
{
    internal static class ErrorResponseStatusConverter
    {
        [SuppressMessage("Critical Code Smell", "S1479:Switch statements should not have too many \"case\" clauses")]
        public static ResponseStatus Convert(HttpStatusCode statusCode) =>
            statusCode switch
            {
                HttpStatusCode.BadRequest => ResponseStatus.BadRequest,
                HttpStatusCode.Unauthorized => ResponseStatus.Unauthorized,
                HttpStatusCode.Forbidden => ResponseStatus.Forbidden,
                HttpStatusCode.NotFound => ResponseStatus.NotFound,
                HttpStatusCode.PreconditionFailed => ResponseStatus.PreconditionFailed,
                HttpStatusCode.Conflict => ResponseStatus.Conflict,
                HttpStatusCode.MethodNotAllowed => ResponseStatus.MethodNotAllowed,
                HttpStatusCode.Found => ResponseStatus.Redirect,
                _ => ResponseStatus.UnexpectedStatusCode,
            };
    }
}
