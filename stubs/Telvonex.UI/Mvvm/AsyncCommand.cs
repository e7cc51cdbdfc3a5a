// Stand-in for the maker's Telvonex.UI library (not part of this commit): the async command built from a task
// without a parameter (see RelayCommandAsync).
namespace Telvonex.UI.Mvvm
{
    using System;
    using System.Threading.Tasks;

    public class AsyncCommand : RelayCommandAsync
    {
        public AsyncCommand(Func<Task> execute)
            : base(execute)
        {
        }

        public AsyncCommand(Func<Task> execute, Func<bool> canExecute)
            : base(execute, canExecute)
        {
        }
    }
}
