/*
 * Login: an in-progress flag, a LoggedIn event, and a cancellable login to a Site returning
 * LogInResult.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Sites.LogIn
{
    interface ILogInService
    {
        event EventHandler LoggedIn;
        bool IsLoginInProgress { get; }
        Task<LogInResult> LogInAsync(Site site, CancellationToken ct);
    }
}
