// Stand-in for the maker's Telvonex.Core library (not part of this commit): the faulted task of a
// FailOnFaultedTask event.
namespace System.Threading.Tasks
{
    public class FailOnFaultedTaskEventArgs : EventArgs
    {
        public FailOnFaultedTaskEventArgs(Task faultedTask)
        {
            this.FaultedTask = faultedTask;
        }

        public Task FaultedTask { get; }
    }
}
