/*
 * Pairs a log-in outcome with the user's access level; the single-argument constructor is for
 * failed attempts.
 */
namespace CameraCompanion.Sites.LogIn
{
    using CameraCompanion.Sites.Access.User;
    using Telvonex.Core.Contracts;

    internal class LogInAttemptResult
    {
        public LogInAttemptResult(LogInResult logInResult, UserAccessLevel userAccessLevel)
        {
            LogInResult = logInResult;
            UserAccessLevel = userAccessLevel;
        }

        public LogInAttemptResult(LogInResult logInResult) : this(logInResult, UserAccessLevel.Unknown)
        {
            // This check runs after the chained constructor sets UserAccessLevel.Unknown. It
            // rejects Ok, so a successful result has to come from the two-argument constructor.
            Parameter.Requires(logInResult != LogInResult.Ok);
        }

        public LogInResult LogInResult { get; }
        public UserAccessLevel UserAccessLevel { get; }
    }
}
