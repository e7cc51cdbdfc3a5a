/*
 * Bundles three callbacks: an awaitable sign-out plus synchronous log-out and close-application
 * actions. Each is stored as passed, with no checks.
 */
using System;
using System.Threading.Tasks;

namespace CameraCompanion.ApplicationWindow.Error.Private
{
    internal class ErrorOverlayViewModelParameters
    {
        public ErrorOverlayViewModelParameters(Func<Task> signOutTask, Action logOutAction, Action closeApplicationAction)
        {
            SignOutTask = signOutTask;
            LogOutAction = logOutAction;
            CloseApplicationAction = closeApplicationAction;
        }

        public Func<Task> SignOutTask { get; }
        public Action LogOutAction { get; }
        public Action CloseApplicationAction { get; }
    }
}
