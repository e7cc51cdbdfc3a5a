// Stand-in for the maker's Telvonex.Core library (not part of this commit): FailOnFaulted as Common's
// HelpService reaches it through `using Telvonex.Core;` (added on branch h-common). It hands the task
// to System.Threading.Tasks.FailOnFaultedTaskExtensions.FailOnFaulted; being generic over Task<T>, it
// never makes a call ambiguous where both namespaces are imported.
namespace Telvonex.Core
{
    using System.Threading.Tasks;

    public static class TaskExtensions
    {
        public static void FailOnFaulted<T>(this Task<T> task)
        {
            FailOnFaultedTaskExtensions.FailOnFaulted(task);
        }
    }
}
