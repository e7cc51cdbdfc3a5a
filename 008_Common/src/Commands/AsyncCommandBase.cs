/*
 * Adapts async commands to the synchronous command base. The synchronous entry point starts
 * ExecuteAsync and passes the returned task to FailOnFaulted without awaiting it.
 */
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;

namespace Common.Commands
{
    public abstract class AsyncCommandBase : CommandBase, IAsyncCommand
    {
        public abstract Task ExecuteAsync(object parameter = null);
        
        public override void ExecuteCommand(object parameter = null) => this.ExecuteAsync(parameter).FailOnFaulted();
    }
}
