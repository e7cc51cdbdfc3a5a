// Stand-in for the maker's Telvonex.UI library (not part of this commit): queues work on the UI
// thread at a WPF dispatcher priority, e.g. ContextIdle to run after layout.
namespace Telvonex.UI.UIDispatcher
{
    using System;
    using System.Windows.Threading;

    public static class DispatcherServiceExtensions
    {
        /// <summary>
        /// Queues the action on the UI thread's dispatcher at the priority.
        /// </summary>
        public static void BeginDispatchOnUIThread(this IDispatcherService dispatcherService, Action action, DispatcherPriority priority)
        {
            dispatcherService.BeginDispatchOnUIThread(() => Dispatcher.CurrentDispatcher.BeginInvoke(action, priority));
        }
    }
}
