/*
 * Decides whether a response counts as a failure and logs it if so. The two shorter IsError
 * overloads wrap their allowed statuses in an array and pass them to the array overload, which
 * holds all the logic.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using NorraRia;
using NorraRia.Common.Net;
using Telvonex.Core.Logging;

namespace CameraCompanion.Wrappers.Connect.Private
{
    internal static class ConnectResponseExtensions
    {
        /// <summary>
        /// An empty array means every error status counts as a failure.
        /// </summary>
        public static bool IsError(this Response response, [CallerMemberName] string method = null)
            => response.IsError(new ResponseStatus[0], method);

        public static bool IsError(this Response response, ResponseStatus nonErrorCode,
            [CallerMemberName] string method = null)
            => response.IsError(new[] {nonErrorCode}, method);

        public static bool IsError(this Response response, ResponseStatus[] nonErrorCodes,
            [CallerMemberName] string method = null)
        {
            // A response without HasError is never a failure. A listed status also counts as
            // success even when HasError is set.
            if (!response.HasError || nonErrorCodes.Contains(response.Status))
            {
                return false;
            }

            // Unless the caller passes it explicitly, the compiler fills method with the calling
            // member's name, so the log line names the failing operation.
            var message = string.Format(CultureInfo.InvariantCulture, "{0} failed. Status Code: {1}, Error {2}",
                method, response.Status, response.ErrorInfo);

            // Should be handled and not being considered an error, logging it to info level to reduce noise in the log
            if (response.Status == ResponseStatus.IdentityAlreadyExists)
            {
                Log.Info(message);
                // This still returns true; only the log level is lowered, so callers must handle
                // this status or pass it as a non-error code.
                return true;
            }

            Log.Error(message);
            return true;
        }
    }
}
