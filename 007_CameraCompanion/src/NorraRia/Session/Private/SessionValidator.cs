/*
 * Checks whether the current session is still accepted by requesting the predefined roles from the
 * folders client. The call serves only as a probe, and the roles it returns are discarded.
 */
using System.Threading;
using System.Threading.Tasks;
using NorraRia;
using Telvonex.Core.Logging;
using NorraRia.Folders;

namespace CameraCompanion.NorraRia.Session.Private
{
    internal class SessionValidator : ISessionValidator
    {
        private readonly IFoldersClient foldersClient;

        public SessionValidator(IFoldersClient foldersClient)
        {
            this.foldersClient = foldersClient;
        }
        
        public async Task<SessionValidationResult> ValidateAsync(CancellationToken ct)
        {
            Log.Trace("Validating the user session");
            var roleResponse = await foldersClient.GetPredefinedRolesAsync(ct);

            if (!roleResponse.HasError)
            {
                Log.Trace("Validate response had no errors, returning result valid.");
                return SessionValidationResult.Valid;
            }

            // Only Unauthorized marks the session invalid. Any other error status yields Unknown
            // and is logged as a warning, which keeps a rejected session distinct from a check
            // that gave no clear answer.
            if (roleResponse.Status == global::NorraRia.Common.Net.ResponseStatus.Unauthorized)
            {
                Log.Trace("Validate response had status Unauthorized, returning result invalid.");
                return SessionValidationResult.Invalid;
            }

            Log.Warn($"Received error when getting current user. Error: {roleResponse.ErrorInfo}");
            return SessionValidationResult.Unknown;
        }
    }
}
