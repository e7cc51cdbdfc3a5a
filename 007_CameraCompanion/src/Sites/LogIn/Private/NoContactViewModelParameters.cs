/*
 * Bundles the retry action and the asynchronous offline-mode callback that the no-contact view
 * model wraps in its commands.
 */
namespace CameraCompanion.Sites.LogIn.Private
{
    using System;
    using System.Threading.Tasks;

    internal class NoContactViewModelParameters
    {
        public NoContactViewModelParameters(Action retryAction, Func<Task> showOfflineMode)
        {
            RetryAction = retryAction;
            ShowOfflineMode = showOfflineMode;
        }
        
        public Action RetryAction { get; }
        
        public Func<Task> ShowOfflineMode { get; }
    }
}
