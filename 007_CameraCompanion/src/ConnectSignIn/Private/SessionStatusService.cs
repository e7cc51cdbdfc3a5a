/*
 * Maps the environment setting and a session validation result to a SessionStatus. The disconnect
 * environment returns SignedIn at once without calling the validator. Otherwise Valid becomes
 * SignedIn, Invalid becomes NeedSignIn, and any other result becomes SessionError.
 */
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Session;
using CameraCompanion.Settings;

namespace CameraCompanion.ConnectSignIn.Private
{
    internal class SessionStatusService : ISessionStatusService
    {
        private const string DisconnectEnvironmentIdentifier = "disconnect";

        private readonly ISessionValidator sessionValidator;
        private readonly INorraRiaEnvironmentSetting norraRiaEnvironmentSetting;

        public SessionStatusService(
            ISessionValidator sessionValidator,
            INorraRiaEnvironmentSetting norraRiaEnvironmentSetting)
        {
            this.sessionValidator = sessionValidator;
            this.norraRiaEnvironmentSetting = norraRiaEnvironmentSetting;
        }

        #region ISessionStatusService

        public async Task<SessionStatus> GetSessionStatusAsync()
        {
            Log.Trace("Getting the session status");

            // The comparison is exact and case-sensitive, unlike the client id check, so
            // "Disconnect" still goes through validation.
            if (norraRiaEnvironmentSetting.Value == DisconnectEnvironmentIdentifier)
            {
                Log.Info($"Environment is {DisconnectEnvironmentIdentifier}. Returning {SessionStatus.SignedIn}.");
                return SessionStatus.SignedIn;
            }

            // ConfigureAwait(false) lets the rest run off the caller's context. Nothing after it
            // touches UI state.
            SessionValidationResult sessionValidationResult = await sessionValidator.ValidateAsync().ConfigureAwait(false);
            switch (sessionValidationResult)
            {
                case SessionValidationResult.Valid:
                    return SessionStatus.SignedIn;
                case SessionValidationResult.Invalid:
                    return SessionStatus.NeedSignIn;
            }

            // Reached by any validation result other than Valid or Invalid.
            return SessionStatus.SessionError;
        }

        #endregion
    }
}
