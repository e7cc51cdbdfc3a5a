/*
 * Outcome categories for an HTTP call, covering HTTP errors, network and protocol failures,
 * cancellation and domain-specific not-found and conflict cases; Ok is 11, not 0.
 */
namespace NorraRia.Common.Net
{
    public enum ResponseStatus
    {
        Unknown = 0,
        Unauthorized = 1,
        Forbidden = 2,
        Redirect = 3,
        BadRequest = 4,
        NotFound = 5,
        UnexpectedStatusCode = 6,
        NetworkError = 7,
        ProtocolError = 8,
        PreconditionFailed = 9,
        Conflict = 10,
        Ok = 11,
        Cancelled = 12,
        MethodNotAllowed = 13,
        IdentityAlreadyExists = 14,
        DeviceScheduleNotFound = 15,
        VersionNotFound = 16
    }
}
