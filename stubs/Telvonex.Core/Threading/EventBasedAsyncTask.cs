// Stand-in for the maker's Telvonex.Core library (not part of this commit): a task completion
// source completed from an event handler; its continuations run asynchronously so that completing
// it never runs the waiter's code inside the handler.
namespace Telvonex.Core.Threading
{
    using System.Threading.Tasks;

    public class EventBasedAsyncTask<T> : TaskCompletionSource<T>
    {
        public EventBasedAsyncTask()
            : base(TaskCreationOptions.RunContinuationsAsynchronously)
        {
        }
    }
}
