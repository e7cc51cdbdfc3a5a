// Stand-in for the maker's Telvonex.Core library (not part of this commit): fire-and-forget for
// tasks whose fault must not go unseen; the program's exception handler listens for the faults.
namespace System.Threading.Tasks
{
    using Telvonex.Core.Logging;

    public static class FailOnFaultedTaskExtensions
    {
        /// <summary>
        /// Raised with each task passed to <see cref="FailOnFaulted"/> that faults.
        /// </summary>
        public static event EventHandler<FailOnFaultedTaskEventArgs> FailOnFaultedTask;

        /// <summary>
        /// Lets the task run on without waiting for it; when it faults, raises
        /// <see cref="FailOnFaultedTask"/>, or logs the fault when nobody listens.
        /// </summary>
        public static void FailOnFaulted(this Task task)
        {
            task.ContinueWith(
                faulted =>
                {
                    EventHandler<FailOnFaultedTaskEventArgs> handler = FailOnFaultedTask;
                    if (handler == null)
                    {
                        Log.Error(faulted.Exception);
                        return;
                    }

                    handler(null, new FailOnFaultedTaskEventArgs(faulted));
                },
                CancellationToken.None,
                TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously,
                TaskScheduler.Default);
        }
    }
}
